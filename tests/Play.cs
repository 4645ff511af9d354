using Xunit;
[assembly: CollectionBehavior(DisableTestParallelization = true)]
public class Smoke { [Fact] public void Works() => Assert.Equal("0 мм", Global.MoneyText(0)); }
