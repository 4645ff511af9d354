/*
 * Drives the in-settlement interface. Each frame it raycasts from the mouse into trade-layer
 * objects, shows a tooltip chosen by collider tag, and on click trades an item, opens the market
 * or quarter, or tries to marry a hovered wife. Opening a view goes through CloseAllBuildingUI,
 * which destroys the spawned objects in instances and hides all panels; the view then re-enables
 * its own panels and respawns its content. currentSettlement, set by TryEnterSettlement, is read
 * by almost every other method, so it must be found first.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class TradeUI : MonoBehaviour
{
    /// <summary>
    /// Objects spawned for the open view (ware icons and wife avatars); ClearInstances destroys
    /// them all and empties the list.
    /// </summary>
    private List<GameObject> instances = new List<GameObject>();
    /// <summary>
    /// Requirement rows under the wife tooltip, rebuilt from scratch on each RedrawWifeInfo call.
    /// </summary>
    private List<GameObject> viewTextInstances = new List<GameObject>();

    [SerializeField]
    private GameObject tradeObjectUI;
    [SerializeField]
    private GameObject tradeUI;
    [SerializeField]
    private GameObject worldUI;
    [SerializeField]
    private GameObject settlementViewUI;
    [SerializeField]
    private GameObject settlementUI;
    [SerializeField]
    private GameObject quarterObjectUI;
    [SerializeField]
    private GameObject quarterUI;

    [Space()]
    [Header("Trade Info")]
    [SerializeField]
    private RectTransform itemViewRect;
    [SerializeField]
    private Image itemViewBackground;
    [SerializeField]
    private TMP_Text itemViewName;
    [SerializeField]
    private TMP_Text itemViewArchtype;
    [SerializeField]
    private TMP_Text itemViewPrice;
    [SerializeField]
    private TMP_Text itemViewMaxCapacity;

    [Header("Settlement Info")]
    [SerializeField]
    private RectTransform buildingViewRect;
    [SerializeField]
    private Image buildingViewBackground;
    [SerializeField]
    private TMP_Text buildingViewName;
    [SerializeField]
    private TMP_Text buildingViewText;

    [Header("Wife Info")]
    [SerializeField]
    private RectTransform wifeViewRect;
    [SerializeField]
    private Image wifeViewBackground;
    [SerializeField]
    private Image wifeViewPerksBackground;
    [SerializeField]
    private TMP_Text wifeViewName;
    [SerializeField]
    private GameObject wifeViewRequirementsPrefab;
    [SerializeField]
    private Vector3 wifeViewRequirementsAnchor;
    [SerializeField]
    private float wifeViewRequirementsHeight;
    [SerializeField]
    private TMP_Text wifeViewPerks;

    [SerializeField]
    private List<GameObject> wifePrefabs;
    [SerializeField]
    private Vector3 wifeSpawnAnchor;
    [SerializeField]
    private Vector3 wifeSpawnInterval;

    /// <summary>
    /// WifeInfo components of the quarter's spawned avatars, used by ChooseWife to switch every
    /// other candidate to the ignored pose after a choice.
    /// </summary>
    private List<WifeInfo> currentWives = new List<WifeInfo>();

    [Space()]
    [SerializeField]
    private List<Transform> playerCells;
    [SerializeField]
    private List<TMP_Text> playerCellAmounts;
    [SerializeField]
    private List<Transform> traderCells;
    [SerializeField]
    private List<TMP_Text> traderCellAmounts;

    [Space()]
    [SerializeField]
    private TMP_Text playerMoneyLabel;
    [SerializeField]
    private TMP_Text traderMoneyLabel;


    [Header("Settlement Map")]
    [SerializeField]
    private SettlementMap settlementMap;

    [Space()]
    [SerializeField]
    private LayerMask tradeLayer;

    [SerializeField]
    private List<GameObject> WarePrefabs;

    private Settlement currentSettlement;

    /// <summary>
    /// The wife hovered most recently, so that Update can reset her pose on the next frame.
    /// </summary>
    private WifeInfo lastWife = null;

    /// <summary>
    /// Registers this instance in Global and hides the trade and quarter panels until a view opens
    /// them.
    /// </summary>
    private void Awake()
    {
        Global.TradeUI = this;

        tradeObjectUI.gameObject.SetActive(false);
        tradeUI.gameObject.SetActive(false);
        settlementUI.gameObject.SetActive(false);
        quarterUI.gameObject.SetActive(false);
        quarterObjectUI.gameObject.SetActive(false);
    }

    private void Update()
    {
        // All three tooltips are hidden every frame, so only the one under the cursor this frame
        // is shown again.
        itemViewRect.gameObject.SetActive(false);
        buildingViewRect.gameObject.SetActive(false);
        wifeViewRect.gameObject.SetActive(false);

        // This runs before the raycast; if the same wife is still hovered, ChangePose below raises
        // her pose again within this frame.
        if (lastWife != null)
            lastWife.ResetPose();

        // Only colliders in tradeLayer within 1500 units are hit, and the tag, not the component,
        // picks the branch.
        if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out RaycastHit hit, 1500f, tradeLayer))
        {
            switch (hit.collider.tag)
            {
                case "Tradeble":

                    itemViewRect.gameObject.SetActive(true);
                    itemViewRect.position = Camera.main.WorldToScreenPoint(hit.collider.transform.position);
                    RedrawItemView(hit.collider.gameObject.GetComponent<Tradeble>().GetTradeInfo());
                    
                    // After TryTrade both grids are destroyed and rebuilt, since either side's
                    // products or money may have changed. The player grid uses the player as
                    // seller and the settlement as buyer, and the trader grid the reverse.
                    if (Input.GetMouseButtonDown(0))
                    {
                        hit.collider.gameObject.GetComponent<Tradeble>().TryTrade();
                        ClearInstances();

                        RedrawEconomy(Player.PlayerEconomy, currentSettlement.Economy, playerCells, playerCellAmounts, playerMoneyLabel, true);
                        RedrawEconomy(currentSettlement.Economy, Player.PlayerEconomy, traderCells, traderCellAmounts, traderMoneyLabel, false);
                    }
                    break;
                case "Market":
                    buildingViewRect.gameObject.SetActive(true);
                    buildingViewRect.position = Camera.main.WorldToScreenPoint(hit.collider.transform.position);
                    RedrawBuildingView(BuildingType.Market);
                    if (Input.GetMouseButtonDown(0))
                        OpenShop();
                    break;
                case "Quarter":
                    buildingViewRect.gameObject.SetActive(true);
                    buildingViewRect.position = Camera.main.WorldToScreenPoint(hit.collider.transform.position);
                    RedrawBuildingView(BuildingType.House);
                    if (Input.GetMouseButtonDown(0))
                        OpenHouses();
                    break;
                // The bank only shows a tooltip; a click does nothing here.
                case "Bank":
                    buildingViewRect.gameObject.SetActive(true);
                    buildingViewRect.position = Camera.main.WorldToScreenPoint(hit.collider.transform.position);
                    RedrawBuildingView(BuildingType.Bank);
                    break;
                case "Wife":
                    wifeViewRect.gameObject.SetActive(true);
                    RedrawWifeInfo(hit.collider.gameObject.GetComponent<WifeInfo>(), hit.collider.transform.position);
                    hit.collider.gameObject.GetComponent<WifeInfo>().ChangePose();
                    lastWife = hit.collider.gameObject.GetComponent<WifeInfo>();

                    // A click counts only on a candidate not yet marked done and not already the
                    // player's wife.
                    if (Input.GetMouseButtonDown(0) && !lastWife.IsDone && Player.Wife != lastWife.GetWife())
                    {
                        ChooseWife(hit.collider.gameObject.GetComponent<WifeInfo>());
                    }

                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Every requirement must pass and the player needs a free product slot, because MarryWife
    /// writes the wife ware into that slot. On success the chosen avatar takes the select pose and
    /// all others the ignored pose; both set IsDone, which blocks further clicks. On failure only
    /// the decline pose plays.
    /// </summary>
    private void ChooseWife(WifeInfo wifeInfo)
    {
        Wife wife = wifeInfo.GetWife();
        bool suitable = true;

        for (int i = 0; i < wife.WifeRequirements.Count; i++)
        {
            if (!wife.CheckRequirement(wife.WifeRequirements[i]))
                suitable = false;
        }

        if (!Player.PlayerEconomy.HasEmptyInProducts())
            suitable = false;

        if (suitable)
        {
            wifeInfo.PoseSelect();
            foreach (WifeInfo oW in currentWives)
            {
                if (oW.GetWife() != wife)
                    oW.PoseIgnored();
            }

            MarryWife(wife);
        }
        else wifeInfo.PoseDecline();
    }

    /// <summary>
    /// Stores a clone as the player's wife and empties the settlement's candidate list, so the
    /// quarter tooltip then reports none. It also puts a Wife ware, built from ProductType.Wife and
    /// 1, into the first free slot found by FindEmptyIndexInProducts.
    /// </summary>
    private void MarryWife(Wife wife)
    {
        Player.Wife = (Wife)wife.Clone();
        currentSettlement.Wives.Clear();
        Player.PlayerEconomy.Products[Player.PlayerEconomy.FindEmptyIndexInProducts()] = Ware.GetWare(ProductType.Wife, 1);

        Debug.Log("Женился на " + Player.Wife.Name);
    }

    /// <summary>
    /// Called every frame while a wife is hovered, so the rows are destroyed and recreated each
    /// time. For a done wife it hides the tooltip instead, overriding the SetActive(true) in
    /// Update.
    /// </summary>
    private void RedrawWifeInfo(WifeInfo wifeInfo, Vector3 rectPos)
    {
        Wife wife = wifeInfo.GetWife();

        if (!wifeInfo.IsDone)
        {
            foreach (GameObject gO in viewTextInstances)
                Destroy(gO);
            viewTextInstances.Clear();

            wifeViewName.text = wife.Name;
            wifeViewName.ForceMeshUpdate();

            wifeViewPerksBackground.gameObject.SetActive(true);
            if (wife.Genetics.Count > 0)
                wifeViewPerks.text = wife.TranslatePerks();
            else
            {
                wifeViewPerks.text = "У этой невесты нет\nособенностей...";
            }

            wifeViewPerks.ForceMeshUpdate();
            // The perk panel keeps a 150 by 100 minimum and otherwise grows to the rendered text
            // plus 55 and 75 of padding.
            wifeViewPerksBackground.rectTransform.sizeDelta = new Vector2(Mathf.Max(150f, wifeViewPerks.renderedWidth + 55f), 
                                                                          Mathf.Max(100f, wifeViewPerks.renderedHeight + 75f));

            float maxWidth = 0;

            // Each row sits below the anchor by its index times the row height. It is green when
            // its requirement is met and red otherwise, and every row except the last gets a
            // trailing newline.
            for (int i = 0; i < wife.WifeRequirements.Count; i++)
            {
                GameObject obj = Instantiate(wifeViewRequirementsPrefab, wifeViewBackground.rectTransform);
                RectTransform objRect = obj.GetComponent<RectTransform>();
                objRect.localPosition += wifeViewRequirementsAnchor + new Vector3(0, -i * wifeViewRequirementsHeight, 0);
                TMP_Text objText = obj.GetComponent<TMP_Text>();

                objText.text = wife.TranslateRequirements(i);
                objText.color = wife.CheckRequirement(wife.WifeRequirements[i]) ? Color.green : Color.red;
                objText.text += i != (wife.WifeRequirements.Count - 1) ? "\n" : "";
                objText.ForceMeshUpdate();
                
                maxWidth = Mathf.Max(maxWidth, objText.renderedWidth);
                viewTextInstances.Add(obj);
            }

            // With no requirements one grey placeholder row is added, so the height below counts
            // it as one row.
            if (wife.WifeRequirements.Count == 0)
            {
                GameObject obj = Instantiate(wifeViewRequirementsPrefab, wifeViewBackground.rectTransform);
                RectTransform objRect = obj.GetComponent<RectTransform>();
                objRect.localPosition += wifeViewRequirementsAnchor;
                TMP_Text objText = obj.GetComponent<TMP_Text>();

                objText.text = "Эта невеста готова на все...";
                objText.color = Color.grey;
                objText.ForceMeshUpdate();
                maxWidth = Mathf.Max(maxWidth, objText.renderedWidth);
                viewTextInstances.Add(obj);
            }

            // Width is the largest of 150, the name plus 50 and the widest row plus 50. Height is
            // 110 plus one row height per row, at least 100; three rows of 20 give 170.
            wifeViewBackground.rectTransform.sizeDelta = new Vector2(Mathf.Max(150f, wifeViewName.renderedWidth + 50f, maxWidth + 50f), 
                                                                     Mathf.Max(100f, 110 + viewTextInstances.Count * wifeViewRequirementsHeight));

            // Moves the tooltip from the wife's screen point to the left by half the combined
            // width of both panels plus 5, and up by half the background height.
            wifeViewRect.position = Camera.main.WorldToScreenPoint(rectPos) 
                                    - new Vector3(wifeViewBackground.rectTransform.sizeDelta.x + wifeViewPerksBackground.rectTransform.sizeDelta.x + 5f, 
                                                  -wifeViewBackground.rectTransform.sizeDelta.y, 0f) / 2;
        }
        else wifeViewRect.gameObject.SetActive(false);
    }

    /// <summary>
    /// Fills the name and body text for the building tooltip, then sizes the background to fit.
    /// </summary>
    private void RedrawBuildingView(BuildingType type)
    {
        buildingViewText.text = "";

        switch (type)
        {
            case BuildingType.Market:
                buildingViewName.text = "Рынок";

                // The header appears whenever the product array is non-empty, even if all of its
                // slots are null.
                if (currentSettlement.Economy.Products.Length != 0)
                {
                    buildingViewText.text += "В продаже:";
                    // Lists each product type once: null slots are skipped and types already in
                    // duplicates are not repeated.
                    List<ProductType> duplicates = new List<ProductType>();

                    for (int i = 0; i < currentSettlement.Economy.Products.Length; i++)
                    {
                        if (currentSettlement.Economy.Products[i] != null && 
                            duplicates.Contains(currentSettlement.Economy.Products[i].Type) == false)
                        {
                            buildingViewText.text += "\n" + Ware.GetWareName(currentSettlement.Economy.Products[i].Type);
                            duplicates.Add(currentSettlement.Economy.Products[i].Type);
                        }
                    }
                }

                break;
            case BuildingType.House:
                buildingViewName.text = "Квартал";
                buildingViewText.text = currentSettlement.Wives.Count > 0 ? "Потенциальных жен: " + currentSettlement.Wives.Count.ToString()
                                                                          : "Не нашлось потенциальных жен...";
                break;
            case BuildingType.Bank:
                buildingViewName.text = "Банк";
                break;
            default:
                break;
        }

        buildingViewName.ForceMeshUpdate();
        buildingViewText.ForceMeshUpdate();

        // Width is the largest of 100 and either text plus 55. Height is at least 85, otherwise
        // both texts' heights plus 60.
        buildingViewBackground.rectTransform.sizeDelta = new Vector2(Mathf.Max(100f, buildingViewName.renderedWidth + 55, buildingViewText.renderedWidth + 55), 
                                                                     Mathf.Max(85f, buildingViewName.renderedHeight + buildingViewText.renderedHeight + 60f));
    }

    private void RedrawItemView(TradeInfo info)
    {
        itemViewName.text = info.Name;
        itemViewName.ForceMeshUpdate();

        itemViewArchtype.text = info.Archtype;
        itemViewArchtype.ForceMeshUpdate();

        // The label reads as a sell price for the player's own wares and as a buy price for the
        // trader's wares, chosen by IsPlayer.
        itemViewPrice.text = (info.IsPlayer ? "Цена продажи: " : "Цена покупки: ") + Global.MoneyText(info.FinalPrice);
        itemViewPrice.ForceMeshUpdate();

        itemViewMaxCapacity.text = "Размер пачки: " + info.MaxCapacity;
        itemViewMaxCapacity.ForceMeshUpdate();

        // Width is the widest line, at least 300, plus 10; a 320-wide price gives 330. The height
        // is kept.
        itemViewBackground.rectTransform.sizeDelta = new Vector2(
            Mathf.Max(300, itemViewName.renderedWidth, itemViewArchtype.renderedWidth, itemViewPrice.renderedWidth, itemViewMaxCapacity.renderedWidth) + 10,
            itemViewBackground.rectTransform.sizeDelta.y);
    }

    /// <summary>
    /// Picks the settlement whose Position equals the player's. With no match nothing opens and
    /// currentSettlement becomes null.
    /// </summary>
    public void TryEnterSettlement()
    {
        currentSettlement = Global.Settlements.Find(x => x.Position == Player.Position);

        if (currentSettlement != null)
        {
            OpenSettlement();
            settlementMap.EnterSettlement();
        }
    }

    /// <summary>
    /// Also hides worldUI, so each Open method must re-enable whatever it needs.
    /// </summary>
    private void CloseAllBuildingUI()
    {
        ClearInstances();
        settlementMap.gameObject.SetActive(false);
        settlementUI.gameObject.SetActive(false);

        settlementViewUI.gameObject.SetActive(false);
        tradeObjectUI.gameObject.SetActive(false);
        tradeUI.gameObject.SetActive(false);

        worldUI.gameObject.SetActive(false);
        settlementViewUI.gameObject.SetActive(false);
        quarterObjectUI.SetActive(false);

        quarterUI.gameObject.SetActive(false);
    }

    public void OpenSettlement()
    {
        CloseAllBuildingUI();

        worldUI.gameObject.SetActive(true);

        settlementMap.gameObject.SetActive(true);
        settlementUI.gameObject.SetActive(true);
    }

    /// <summary>
    /// Shows both grids with the same argument order used after a trade in Update.
    /// </summary>
    private void OpenShop()
    {
        CloseAllBuildingUI();

        tradeUI.gameObject.SetActive(true);
        tradeObjectUI.gameObject.SetActive(true);

        RedrawEconomy(Player.PlayerEconomy, currentSettlement.Economy, playerCells, playerCellAmounts, playerMoneyLabel, true);
        RedrawEconomy(currentSettlement.Economy, Player.PlayerEconomy, traderCells, traderCellAmounts, traderMoneyLabel, false);
    }

    private void OpenHouses()
    {
        CloseAllBuildingUI();

        quarterObjectUI.SetActive(true);
        quarterUI.gameObject.SetActive(true);

        RedrawWives();
    }

    /// <summary>
    /// Only the WifeInfo list is cleared here. The previous avatars are destroyed by
    /// ClearInstances, which OpenHouses runs first through CloseAllBuildingUI.
    /// </summary>
    private void RedrawWives()
    {
        currentWives.Clear();

        for (int i = 0; i < currentSettlement.Wives.Count; i++)
        {
            // The prefab is chosen by using the wife's avatar enum value as an index into
            // wifePrefabs.
            GameObject clone = Instantiate(wifePrefabs[(int)currentSettlement.Wives[i].WifeAvatar], quarterObjectUI.transform);

            // Centres a row of n avatars on the anchor, with an offset of interval times (i - n/2
            // + 0.5). Three wives sit at -1, 0 and +1 intervals; two sit at -0.5 and +0.5.
            clone.transform.localPosition += wifeSpawnAnchor + wifeSpawnInterval * i - (float)currentSettlement.Wives.Count / 2 * wifeSpawnInterval
                                            + wifeSpawnInterval * 0.5f;
            clone.GetComponent<WifeInfo>().Setup(currentSettlement.Wives[i]);

            // Yaws each avatar by the difference between the camera-to-avatar heading and the
            // camera's own yaw, so off-centre avatars turn toward the camera.
            Vector3 cameraLookRotation = Quaternion.LookRotation(clone.transform.position - Camera.main.transform.position, Camera.main.transform.up).eulerAngles;
            clone.transform.localRotation = Quaternion.Euler(0f, cameraLookRotation.y - Camera.main.transform.eulerAngles.y, 0f);

            instances.Add(clone);
            currentWives.Add(clone.GetComponent<WifeInfo>());
        }
    }

    private void OpenBank()
    {

    }

    /// <summary>
    /// Destroys the spawned objects, runs the settlement map's leave step and sets the game state
    /// to Menu. LeaveSettlement is the separate step that restores the world UI and sets World.
    /// </summary>
    public void StartLeaveSettlement()
    {
        ClearInstances();

        settlementMap.LeaveSettlement();
        Global.GameState = GameState.Menu;
    }

    public void LeaveSettlement()
    {
        worldUI.gameObject.SetActive(true);
        settlementUI.gameObject.SetActive(false);

        Global.GameState = GameState.World;
    }

    private void ClearInstances()
    {
        foreach (GameObject gameObject in instances)
        {
            Destroy(gameObject);
        }
        instances.Clear();
    }

    /// <summary>
    /// Fills one grid. sellEconomy supplies the money and items, and buyEconomy is passed to each
    /// Tradeble as the counterparty. cellAmounts must have at least as many entries as cells.
    /// </summary>
    private void RedrawEconomy(Economy sellEconomy, Economy buyEconomy, List<Transform> cells, List<TMP_Text> cellAmounts, TMP_Text moneyLabel, bool isPlayer)
    {
        moneyLabel.text = Global.MoneyText(sellEconomy.CurrentMoney);

        for (int i = 0; i < cells.Count; i++)
        {
            cells[i].gameObject.SetActive(true);

            // Each occupied slot gets a spawned icon that is tracked in instances. The amount
            // shows only for stackable wares, whose MaxCapacity is above 1.
            if (i < sellEconomy.Products.Length && sellEconomy.Products[i] != null)
            {
                GameObject clone = GetWarePrefab(sellEconomy.Products[i], cells[i]);
                if (sellEconomy.Products[i].MaxCapacity > 1)
                {
                    cellAmounts[i].text = sellEconomy.Products[i].CurrentCapacity.ToString();
                }
                else
                {
                    cellAmounts[i].text = "";
                }
                clone.GetComponent<Tradeble>().Setup(sellEconomy.Products[i], sellEconomy, buyEconomy, isPlayer);

                instances.Add(clone);
            }
            else
            {
                // Cells past the end of the product array are hidden. Cells for null slots stay
                // visible but empty.
                if (i >= sellEconomy.Products.Length)
                    cells[i].gameObject.SetActive(false);
                cellAmounts[i].text = "";
            }
        }
    }

    /// <summary>
    /// Regular wares index WarePrefabs by their ProductType value. A Wife ware uses the player's
    /// wife avatar instead, so Player.Wife must be set whenever such a ware exists.
    /// </summary>
    private GameObject GetWarePrefab(Ware ware, Transform parent)
    {
        GameObject clonePrefab;

        if (ware.Type != ProductType.Wife)
            clonePrefab = WarePrefabs[(int)ware.Type];
        else
            clonePrefab = wifePrefabs[(int)Player.Wife.WifeAvatar];

        GameObject clone = Instantiate(clonePrefab, parent);

        // The avatar is scaled to 50, tipped 90 degrees on X and moved back 73 on local Z inside
        // the cell. It is given Player.Wife so that tooltips can read her data.
        if (ware.Type == ProductType.Wife)
        {
            clone.transform.localScale = new Vector3(50f, 50f, 50f);
            clone.transform.localRotation = Quaternion.Euler(90f, 0, 0);
            clone.transform.localPosition += new Vector3(0f, 0f, -73f);
            clone.GetComponent<WifeInfo>().Setup(Player.Wife);
        }

        return clone;
    }
}
