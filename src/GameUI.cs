/*
 * Drives the world-map HUD and the settlement tooltip from the mouse each frame in the World
 * state. A raycast under the cursor finds a tile, the tile's settlement ID picks a Settlement, and
 * the route to that settlement's position is computed with Pathfinder and cached in lastPos and
 * lastPath. The cached route feeds the tooltip's turn and cost figures, and a left click either
 * hands it to the player drawer for movement or asks the trade UI to enter the settlement. Leaving
 * the settlement, pressing Space or starting a move clears the cache so the next hover rebuilds
 * the route.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameUI : MonoBehaviour
{
    [SerializeField]
    private LayerMask layerMask;

    private Pathfinder pathfinder;

    [SerializeField, Space, Header("World UI")]
    private GameObject worldUI;
    [SerializeField]
    private TMP_Text turnsLeft;
    [SerializeField]
    private TMP_Text moneyLabel;
    [SerializeField]
    private TMP_Text expensesLabel;

    [SerializeField, Header("World Info")]
    private RectTransform viewSettlementRect;
    [SerializeField]
    private Image viewSettlementBack;
    [SerializeField]
    private TMP_Text viewSettlementName;
    [SerializeField]
    private TMP_Text viewSettlementArchetype;
    [SerializeField]
    private TMP_Text viewSettlementRoute;
    [SerializeField]
    private TMP_Text viewSettlementRouteExpenses;
    [SerializeField]
    private TMP_Text viewSettlementError;

    [SerializeField, Header("Loss Screen")]
    private GameObject lossScreen;
    [SerializeField]
    private TMP_Text lossCauseLabel;


    /// <summary>
    /// lastPos, lastPath and lastSettlement form the hover cache; lastPath stays null when FindPath
    /// finds no route.
    /// </summary>
    private Vector2Int lastPos;
    private List<Vector2Int> lastPath = new List<Vector2Int>();
    private Settlement lastSettlement;

    /// <summary>
    /// Registers itself in Global.GameUI for other code such as Player.CheckGameLoss, and starts
    /// with the HUD and tooltip hidden.
    /// </summary>
    private void Awake()
    {
        Global.GameUI = this;

        worldUI.SetActive(false);
        viewSettlementRect.gameObject.SetActive(false);
        
    }

    /// <summary>
    /// Rewrites the turns, money and per-turn expense labels from the static Player state; Update
    /// calls it every World frame.
    /// </summary>
    public void RedrawWorldUI()
    {
        worldUI.SetActive(true);

        turnsLeft.text = "Ходов осталось: " + Player.TurnsLeft.ToString() + " / " + Player.TurnsMax.ToString();
        moneyLabel.text = "Состояние: " + Global.MoneyText(Player.PlayerEconomy.CurrentMoney);
        expensesLabel.text = "Затраты: " + Global.MoneyText(Player.Expenses) + " / ход";
    }

    private void HighlightSettlement(Settlement st, bool isOn)
    {
        // Scans a square of side 2 * SettlementSize + 1 around the settlement, clamped to the
        // world; Position (3,2), size 2, 10x10 world checks x 1..5, y 0..4. Only tiles with a
        // matching SettlementID are tinted, red when on and white when off, and a null settlement
        // does nothing.
        if (st != null)
            for (int j = Mathf.Clamp(st.Position.y - st.SettlementSize, 0, Global.WorldSize.y - 1); j <= Mathf.Clamp(st.Position.y + st.SettlementSize, 0, Global.WorldSize.y - 1); j++)
            {
                for (int i = Mathf.Clamp(st.Position.x - st.SettlementSize, 0, Global.WorldSize.x - 1); i <= Mathf.Clamp(st.Position.x + st.SettlementSize, 0, Global.WorldSize.x - 1); i++)
                {
                    if (Global.AddObjectGrid[i, j] != null)
                    {
                        if (Global.AddObjectGrid[i, j].SettlementID == st.ID)
                        {
                            if (isOn)
                            {
                                Global.AddInstanceGrid[i, j].GetComponentInChildren<Renderer>().material.color = Color.red;
                            }

                            else
                            {
                                Global.AddInstanceGrid[i, j].GetComponentInChildren<Renderer>().material.color = Color.white;
                            }
                        }
                    }
                }
            }
    }

    private void RedrawSettlementInfo(Settlement st)
    {
        viewSettlementError.text = "";

        viewSettlementName.text = st.Name;
        viewSettlementName.ForceMeshUpdate();

        viewSettlementArchetype.text = Settlement.GetArchtype(st.Type);
        viewSettlementArchetype.ForceMeshUpdate();

        // The route list holds both the start and the goal cells, so a five-cell path costs four
        // turns; a missing path shows -1.
        int path = lastPath != null ? Mathf.Max(lastPath.Count - 1, 0) : -1;
        viewSettlementRoute.text = "Путь: " + path + " ходов";
        viewSettlementRoute.color = Player.TurnsLeft >= path ? Color.black : Color.red;

        if (Player.TurnsLeft < path)
        {
            viewSettlementError.text = "Не хватит ходов на путь!";
        }

        viewSettlementRoute.ForceMeshUpdate();

        // Cost is the number of steps times Player.Expenses; four steps at 50 per turn give 200. A
        // missing path passes -1 to MoneyText.
        int moneyOnWay = lastPath != null ? Mathf.Max(lastPath.Count - 1, 0) * Player.Expenses : -1;
        viewSettlementRouteExpenses.text = "Затраты в пути: " + Global.MoneyText(moneyOnWay);
        viewSettlementRouteExpenses.color = Player.PlayerEconomy.CurrentMoney >= moneyOnWay ? Color.black : Color.red;

        // This runs after the turns check, so when both fail the money message replaces the turns
        // message.
        if (Player.PlayerEconomy.CurrentMoney < moneyOnWay)
        {
            viewSettlementError.text = "Не хватит денег на затраты в пути!";
        }

        // The meshes are rebuilt right after each text change so renderedWidth reports the new
        // text; the background then takes the widest line plus 30, and is at least 330 wide.
        viewSettlementRouteExpenses.ForceMeshUpdate();

        // resize background by the text
        viewSettlementBack.rectTransform.sizeDelta = new Vector2(Mathf.Max(300, viewSettlementName.renderedWidth, viewSettlementArchetype.renderedWidth,
            viewSettlementRoute.renderedWidth, viewSettlementRouteExpenses.renderedWidth) + 30, viewSettlementBack.rectTransform.sizeDelta.y);

    }

    /// <summary>
    /// Refreshes the HUD first so the final money and turns show behind the loss message.
    /// </summary>
    public void ShowLossScreen(string cause)
    {
        RedrawWorldUI();

        lossScreen.SetActive(true);
        lossCauseLabel.text = cause;
    }

  

    private void Update()
    {       

        if (Global.GameState == GameState.World)
        {
            RedrawWorldUI();

            // Raycast from mouse
            if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out RaycastHit hit, 1500f, layerMask))
            {
                // Turns the hit tile's world position into grid indices: subtract the world pivot,
                // divide by cube size and round x and z.
                Vector3 pos = (hit.collider.gameObject.transform.position - Global.WorldPivot) / Global.CubeSize;
                Vector2Int rGrid = new Vector2Int(Mathf.RoundToInt(pos.x), Mathf.RoundToInt(pos.z));

                // Reads the settlement ID from the additional-object grid at that cell, so the
                // tooltip works only for tiles placed on that layer.
                int settlementID = Global.AddObjectGrid[rGrid.x, rGrid.y].SettlementID;

                Settlement st = Global.Settlements.Find(x => x.ID == settlementID);

                // calculate the path
                rGrid = st.Position;
                // The target is the settlement's own position, so hovering any tile of the same
                // settlement reuses the cached route instead of running A* every frame.
                if (rGrid != lastPos)
                {                    
                    lastPos = rGrid;
                    pathfinder = new Pathfinder(Global.PathfinderGrid);
                    lastPath = pathfinder.FindPath(Player.Position, rGrid);
                }
                

                // Tooltip placement, highlight swap and text refresh happen only when the hovered
                // settlement changes, so the panel stays anchored at the first tile hit.
                if (lastSettlement != st)
                {
                    HighlightSettlement(lastSettlement, false);
                    lastSettlement = st;

                    HighlightSettlement(st, true);

                    viewSettlementRect.gameObject.SetActive(true);
                    viewSettlementRect.position = Camera.main.WorldToScreenPoint(hit.collider.transform.position);
                    RedrawSettlementInfo(st);
                }

                // on raycast collider
                if (Input.GetMouseButtonDown(0) && !Global.PlayerDrawer.IsMoving())
                {

                    // if can move
                    if (lastSettlement != null && lastPath != null && Player.Position != lastPos && lastPath.Count > 0)
                    {
                        // Drops the player's own cell, the first path entry, so MovePath gets only
                        // the steps still to take; clearing lastPos then forces a new search
                        // because the cached list has been changed.
                        lastPath.RemoveAt(0);
                        Global.PlayerDrawer.MovePath(lastPath);
                        lastPos = Vector2Int.zero;
                    }
                    else
                    {
                        // Reached when there is no usable route or the player already stands on
                        // the settlement's position.
                        Global.TradeUI.TryEnterSettlement();
                    }
                        
                    
                    
                }
            }
            else
            {
                // When the cursor leaves every tile, the tooltip is hidden, the tint removed and
                // the route cache cleared.
                if (lastSettlement != null)
                {
                    lastPos = Vector2Int.zero;
                    viewSettlementRect.gameObject.SetActive(false);
                    HighlightSettlement(lastSettlement, false);
                    lastSettlement = null;
                }
            }
            
            // Stopping a move leaves the player on a new cell, so the cached route is cleared.
            if (Input.GetKeyDown(KeyCode.Space))
            {
                Global.PlayerDrawer.StopMoving();
                lastPos = Vector2Int.zero;
            }

        }
    }
}
