/*
 * Runs the main-menu start sequence: StartGame sets a one-time flag and starts the threader, then
 * Update spins the wheels and moves this object along +x. When it reaches xBorder it sets CanDraw
 * and turns itself off, which also stops its Update.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MenuManager : MonoBehaviour
{
    [SerializeField]
    private Threader threader;

    [SerializeField]
    private List<Transform> wheels;
    [SerializeField]
    private float wheelRotateSpeed;
    [SerializeField]
    private float vagonSpeed;
    [SerializeField]
    private float xBorder;

    [SerializeField]
    private bool fastStart;

    private bool gameStarted = false;
    private bool canDraw = false;
    public bool CanDraw { get { return canDraw; } }

    /// <summary>
    /// The gameStarted guard makes repeated button presses do nothing after the first.
    /// </summary>
    public void StartGame()
    {
        if (!gameStarted)
        {
            gameStarted = true;
            threader.StartThread();  

            if (fastStart)
            {
                // With fastStart, the object jumps by xBorder and CanDraw becomes true at once
                // instead of waiting for the ride.
                transform.position += new Vector3(xBorder, 0, 0);
                canDraw = true;
            }
        }

    }

    public void ExitGame()
    {
        Application.Quit();
    }

    private void Update()
    {
        if (gameStarted)
        {
            foreach (var wheel in wheels)
            {
                wheel.Rotate(wheelRotateSpeed * Time.deltaTime, 0, 0);
            }    
            
            transform.position += new Vector3(1, 0, 0) * vagonSpeed * Time.deltaTime;

            // Turning off the GameObject ends this Update loop, so CanDraw is set before that.
            if (transform.position.x >= xBorder)
            {
                canDraw = true;
                gameObject.SetActive(false);
            }
        }
    } 
}
