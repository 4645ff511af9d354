/*
 * Runs world generation on a background thread and shows its progress in a loading bar.
 * StartThread clears the old world and launches WorldGenerator.GenerateWorld with a new seed.
 * FixedUpdate polls the thread and redraws the bar from barCurrentAmount and barMaximumAmount.
 * Once the thread has stopped and the menu reports CanDraw, it builds the world and sets up the
 * player on the main thread. E starts generation and R aborts it.
 */
using System.Diagnostics;
using System.Threading;
using UnityEngine;

public class Threader : MonoBehaviour
{
    [SerializeField] private WorldGenerator worldGenerator = null;
    [SerializeField] private RectTransform loadingBar = null;
    [SerializeField] private TMPro.TMP_Text loadingLabel = null;
    [SerializeField] private MenuManager menuManager = null;

    private Thread generationThread = null;
    /// <summary>
    /// Changed through SetupLoadingBar and AddLoadingBar and read in every FixedUpdate.
    /// </summary>
    private float barCurrentAmount = 0f;
    private float barMaximumAmount = 1f;
    private string loadingLabelText = "";

    /// <summary>
    /// Set when the thread stops and cleared once the world is built, so the world is built only
    /// once per run.
    /// </summary>
    private bool generationOver = false;

    Stopwatch timer = new Stopwatch();

    private void Awake()
    {
        GlobalThreader.Threader = this;
        loadingLabel.gameObject.SetActive(false);
    }

    public void StartThread()
    {
        // Ignored while a generation thread still exists.
        if(generationThread == null)
        {
            generationOver = false;
            loadingLabel.gameObject.SetActive(true);
            worldGenerator.ClearWorld();
            timer.Start();
            // The seed is picked on the main thread and captured by the lambda, because
            // UnityEngine.Random can only be used on the main thread; the int range runs from
            // -999999 to 999998.
            int seed = Random.Range(-999999, 999999);
            generationThread = new Thread(() => worldGenerator.GenerateWorld(seed));
            generationThread.Start();
            UnityEngine.Debug.Log("Поток запущен: " + seed);
        }
    }

    public void SetupLoadingBar(float maximumAmount, string loadingText)
    {
        barMaximumAmount = maximumAmount;
        barCurrentAmount = 0;
        loadingLabelText = loadingText;
        UnityEngine.Debug.Log(loadingText + ": " + maximumAmount);
    }

    public void AddLoadingBar()
    {
        barCurrentAmount++;
    }

    private void FixedUpdate()
    {
        
        if(generationThread != null)
        {
            // Polling the thread state avoids blocking the main thread with Join.
            if (generationThread.ThreadState == System.Threading.ThreadState.Stopped)
            {
                generationThread = null;
                timer.Stop();
                System.TimeSpan ts = timer.Elapsed;
                UnityEngine.Debug.Log("Поток генерации: " + string.Format("{0:0}.{1:0}", ts.TotalSeconds, ts.TotalMilliseconds));
                generationOver = true;
            }
        }

        // The divisor is clamped to at least 1, so a maximum of 0 can't cause a division by zero;
        // for example, 30 of 120 gives an x scale of 0.25.
        loadingBar.localScale = new Vector3(barCurrentAmount / Mathf.Clamp(barMaximumAmount, 1, 999999), 1, 1);
        loadingLabel.text = loadingLabelText;

        // Building waits for the menu's CanDraw, which may come several ticks after the thread
        // ends.
        if(generationOver && menuManager.CanDraw)
        {
            generationOver = false;
            loadingLabel.gameObject.SetActive(false);
            worldGenerator.InstantiateWorld();
            Global.PlayerManager.InitializePlayer();

        }

    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.E))
            StartThread();

        if(Input.GetKeyDown(KeyCode.R))
        {
            // Clearing the reference lets E start a new run; generationOver is not set, so an
            // aborted run never builds the world.
            generationThread?.Abort();
            generationThread = null;
        }
    }

}
