/*
 * Grows the settlement view from zero to full scale on entry and shrinks it back on exit, over
 * shrinkTime seconds each way, and sets the game state around both animations.
 */
using System.Collections;
using UnityEngine;

public class SettlementMap : MonoBehaviour
{
    [SerializeField] private float shrinkTime = 0f;

    private void Awake()
    {
        // Starts at zero scale, which hides the view.
        transform.localScale = Vector3.zero;
    }

    public void EnterSettlement()
    {
        // Resetting the scale first makes a repeated entry always grow from zero; Unity won't
        // start the coroutine if the object is inactive.
        transform.localScale = Vector3.zero;
        StartCoroutine(Enlarge());
    }

    public void LeaveSettlement()
    {
        StartCoroutine(Shrink());
    }

    private IEnumerator Enlarge()
    {
        // The state stays Menu while the view grows and becomes Settlement only at full size.
        Global.GameState = GameState.Menu;
        for (float i = 0; i < shrinkTime; i += Time.deltaTime)
        {
            transform.localScale = new Vector3(i / shrinkTime, i / shrinkTime, i / shrinkTime);
            yield return new WaitForEndOfFrame();
        }
        // Snaps to the exact end scale, because the loop stops before i reaches shrinkTime.
        transform.localScale = Vector3.one;
        Global.GameState = GameState.Settlement;
    }

    private IEnumerator Shrink()
    {
        for (float i = 0; i < shrinkTime; i += Time.deltaTime)
        {
            transform.localScale = new Vector3(1 - (i / shrinkTime), 1 - (i / shrinkTime), 1 - (i / shrinkTime));
            yield return new WaitForEndOfFrame();
        }
        transform.localScale = Vector3.zero;
        // TradeUI is told only after the view has fully shrunk; the object is then deactivated, so
        // it must be reactivated before EnterSettlement.
        Global.TradeUI.LeaveSettlement();
        gameObject.SetActive(false);
    }
}
