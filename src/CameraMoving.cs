/*
 * Pans, lifts and turns the camera from mouse input while the game is in the World state, then
 * keeps its position inside configured bounds. The mouse offset from screen centre, scaled to
 * -1..1 on each axis, drives edge scrolling and the wheel moves the camera up and down. Holding
 * the right button instead turns the camera around the vertical axis, measured from where the
 * press started. Movement is applied first and the clamp runs last in every frame, so no step can
 * leave the camera outside the box.
 */
using TMPro;
using UnityEngine;


public class CameraMoving : MonoBehaviour
{
    [SerializeField]
    private float horizontalSpeed;
    [SerializeField]
    private float verticalSpeed;
    [SerializeField]
    private float rotatingSpeed;
    [SerializeField]
    private float borderWidth;
    [SerializeField]
    private Vector2 xClamp, yClamp, zClamp, xRotationClamp;

    [SerializeField]
    private TMP_Text text;

    [SerializeField]
    private GameObject worldObject;
    /// <summary>
    /// Stays false until the right button is held, so the first held frame saves the starting mouse
    /// position and rotation exactly once per drag.
    /// </summary>
    private bool isRotatingY;
    private Vector3 initialScreen;
    private Vector3 initialRotation;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if (Global.GameState == GameState.World)
        {
            text.text = "x: " + Input.mousePosition.x.ToString() + "y: " + Input.mousePosition.y.ToString();

            // Maps the cursor to -1 at the left edge, 0 at the centre and 1 at the right edge; on
            // a 1920 px screen, x = 1440 gives (1440 - 960) / 960 = 0.5.
            float xPos = (Input.mousePosition.x - Screen.width / 2f) / (Screen.width / 2f);
            float yPos = (Input.mousePosition.y - Screen.height / 2f) / (Screen.height / 2f);

            float xSpeed = xPos * horizontalSpeed * Time.deltaTime;
            float ySpeed = yPos * horizontalSpeed * Time.deltaTime;

            // Vertical scrolling
            transform.position += new Vector3(0, Input.mouseScrollDelta.y * verticalSpeed * Time.deltaTime, 0);

            //Horizontal moving
            if (Input.GetMouseButton(1))
            {
                if (!isRotatingY)
                {
                    // Save initial screen pos for rotating
                    initialScreen = Input.mousePosition;
                    initialRotation = transform.rotation.eulerAngles;
                }
                isRotatingY = true;

                
            }
            else
            {
                isRotatingY = false;

                // borderWidth is a fraction of the screen size; with 0.05 on a 1920 px wide
                // screen, only the outer 96 px on the left or right start scrolling.
                if (Input.mousePosition.x < Screen.width * borderWidth ||
                Input.mousePosition.x > Screen.width - Screen.width * borderWidth ||
                Input.mousePosition.y < Screen.height * borderWidth ||
                Input.mousePosition.y > Screen.height - Screen.height * borderWidth)
                {
                    // Multiplying by |xPos| keeps the sign but makes speed grow with the square of
                    // the offset (0.5 gives 0.25 of full speed), and the yaw rotation makes the
                    // pan follow the camera's heading rather than world axes.
                    transform.position +=
                        Quaternion.AngleAxis(transform.eulerAngles.y, Vector3.up) * new Vector3(xSpeed * Mathf.Abs(xPos), 0, ySpeed * Mathf.Abs(yPos));
                }
            }
            if (isRotatingY)
            {
                // Dragging left by a full screen width adds rotatingSpeed degrees of yaw to the
                // saved start angle, while pitch and roll are kept as they are.
                transform.rotation = Quaternion.Euler(transform.rotation.eulerAngles.x,
                    initialRotation.y + (initialScreen.x - Input.mousePosition.x) / Screen.width * rotatingSpeed,
                    transform.rotation.eulerAngles.z);
            }

            //Clamp in bounds
            transform.position = new Vector3(Mathf.Clamp(transform.position.x, xClamp.x, xClamp.y),
                    Mathf.Clamp(transform.position.y, yClamp.x, yClamp.y),
                    Mathf.Clamp(transform.position.z, zClamp.x, zClamp.y));

        }
        
    }
}
