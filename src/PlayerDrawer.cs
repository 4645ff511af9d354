/*
 * Animates the player token cell by cell along a path and charges the cost of each step. MovePath
 * queues the cells and starts the first step. MovePlayer updates the logical position and the game
 * counters at once. Update slides the object toward that step's world position and, on arrival,
 * either takes the next queued cell or stops and asks the trade UI to try entering a settlement.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerDrawer : MonoBehaviour
{
    /// <summary>
    /// Holds the cells still to visit after the current step; MovePath replaces the whole queue.
    /// </summary>
    private Queue<Vector2Int> currentPath = new Queue<Vector2Int>();
        
    [SerializeField] private GameObject playerObject = null;
    [Space]
    [SerializeField] private float speed = 0f;
    [SerializeField] private float turnTime = 0f;

    private Vector3 finishPosition = Vector3.zero;
    private bool isMoving = false;
    /// <summary>
    /// A stop request takes effect at the next arrival, so the current step always completes.
    /// </summary>
    private bool stopMoving = false;

    private void Awake()
    {
        Global.PlayerDrawer = this;
    }

    public bool IsMoving() => isMoving;
    public void StopMoving() => stopMoving = true;
    
    private void Update()
    {
        if (isMoving)
        {
            playerObject.transform.position += (finishPosition - playerObject.transform.position).normalized * speed * Time.deltaTime;
            // The arrival tolerance is two frames of travel, for example 0.2 units at speed 5 and
            // 0.02 s per frame, which keeps a fast step from overshooting the target back and
            // forth.
            if (Vector3.Distance(playerObject.transform.position, finishPosition) < speed * Time.deltaTime * 2)
            {
                if (currentPath.Count > 0 && !stopMoving)
                {
                    MovePlayer(currentPath.Dequeue());
                    return;
                }
                else
                {
                    stopMoving = false;
                    isMoving = false;
                    Global.TradeUI.TryEnterSettlement();
                }
            }
        }
    }

    /// <summary>
    /// The lerp fraction rises from 0 toward 1 over turnTime seconds, one step per frame; with
    /// turnTime 0 the loop body never runs.
    /// </summary>
    private IEnumerator Rotator(Vector3 initialRotation, Vector3 targetRotation)
    {
        for (float i = 0; i < turnTime; i += Time.deltaTime)
        {
            playerObject.transform.rotation = Quaternion.Lerp(Quaternion.Euler(initialRotation), Quaternion.Euler(targetRotation), i / turnTime);
            yield return new WaitForEndOfFrame();
        }
    }

    public void MovePlayer(Vector2Int position)
    {
        // Stops any running rotation so two turns don't compete for the object's rotation.
        StopAllCoroutines();
        playerObject.transform.rotation = Quaternion.LookRotation(finishPosition - playerObject.transform.position, Vector3.up);
        // The logical position jumps to the target cell now, before the visual move finishes.
        Player.Position = position;
        // Global.WorldInstanceGrid must hold an object at every cell a path can visit.
        finishPosition = Global.WorldInstanceGrid[position.x, position.y].transform.position;

        StartCoroutine(Rotator(playerObject.transform.eulerAngles, Quaternion.LookRotation(finishPosition - playerObject.transform.position, Vector3.up).eulerAngles));
        isMoving = true;
        
        playerObject.transform.forward = transform.forward;

        
        // Every step costs Player.Expenses money and one turn, even in the middle of a path; a
        // loss stops movement at the next arrival and switches to the menu state.
        Player.PlayerEconomy.ChangeMoney(-Player.Expenses);
        Player.TurnsLeft--;

        if(Player.CheckGameLoss())
        {
            StopMoving();
            Global.GameState = GameState.Menu;
        }
    }

    public void MovePath(List<Vector2Int> path)
    {
        // The path must hold at least one cell, because Dequeue on an empty queue throws.
        currentPath = new Queue<Vector2Int>(path);

        MovePlayer(currentPath.Dequeue());
    }

    /// <summary>
    /// Places the object directly on Player.Position's cell, with no animation, turn cost or
    /// expenses.
    /// </summary>
    public void TeleportPlayer()
    {
        playerObject.SetActive(true);
        playerObject.transform.position = Global.WorldInstanceGrid[Player.Position.x, Player.Position.y].transform.position;
    }
}
