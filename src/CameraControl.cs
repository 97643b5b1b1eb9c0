/*
 * Moves the main camera sideways by mouse or touch drag, keeps it between two X borders, and sets
 * its height for the menu or fight view. Each frame, Update first applies the height chosen by
 * isMenu and isAdventure, then runs Scroll and Restrict in that order unless isFixed is set.
 * Scroll and Restrict share the one SmoothDamp velocity field, so coasting after a release and the
 * pull back from a border affect each other's damping.
 */
using UnityEngine;
using DG.Tweening;

public class CameraControl : MonoBehaviour
{
    //settings
    public bool isMenu = true; //handle menu or game movement area
    public Camera mainCamera; //main camera
    public float dampTime = 0.2f; // var to chenge smoothly at y&x axis
    public float scrollingSpeed = 10f;  //adjust camera moving

    //variables for each type
    private float velocity;
    public Vector3 initialCameraPosition;
    public float deltaX;
    public float swipeTime;
    public float swipeSpeed;
    public Vector3 currentCameraPosition;


    //borders of Camera moving
    public float leftBorderX;
    public float rightBorderX;

    //mouse position for mouse scrolling
    public Vector3 initialMousePosition;
    public Vector3 currentMousePosition;

    //to lock Camera move in UI menu
    public bool isFixed;

    public bool isAdventure;

    public float cameraMenuY; 
    public float cameraFightY; 

    public void Update()
    {
        MoveToAdventure();
        MoveToMenu();
        if (!isFixed)
        {
            Scroll();
            Restrict();

        }
    }

    public void MoveToAdventure()
    {
        if ((!isMenu && isAdventure))
        {
            mainCamera.transform.position = new Vector3(0f, cameraFightY, mainCamera.transform.position.z);
        }
    }

    public void MoveToMenu()
    {
        if ((isMenu && !isAdventure))
        {
            mainCamera.transform.position = new Vector3(mainCamera.transform.position.x, cameraMenuY, mainCamera.transform.position.z);
        }

    }

    public void Scroll()
    {
        //drag start
        if (Input.GetMouseButtonDown(0))
        {
            swipeTime = 0f;
            swipeSpeed = 0f;
            // Dividing by screen width turns drag distance into fractions of the screen, so one
            // drag length moves the camera the same world distance on any resolution.
            initialMousePosition = Input.mousePosition / Screen.width;
            initialCameraPosition = mainCamera.transform.position;
        }

        //durint drag
        if (Input.GetMouseButton(0))
        {
            swipeTime = swipeTime + Time.deltaTime;
            currentMousePosition = Input.mousePosition / Screen.width;
            // Negated so the view follows the finger: dragging left by half the screen width gives
            // deltaX 0.5, and with scrollingSpeed 10 the camera moves 5 units right.
            deltaX = -(currentMousePosition.x - initialMousePosition.x);
            // Position is rebuilt from the drag-start position every frame rather than added to,
            // so per-frame steps do not build up error.
            mainCamera.transform.position = new Vector3(initialCameraPosition.x + deltaX * scrollingSpeed, mainCamera.transform.position.y, mainCamera.transform.position.z);
        }

        //drag end
        if (Input.GetMouseButtonUp(0))
        {
            // Average speed over the whole drag in screen widths per second; a press released
            // without moving gives zero, so there is no coasting.
            swipeSpeed = deltaX / swipeTime;
        }

        //post drag camera deamplify KOSTIL'
        if (Mathf.Abs(swipeSpeed )> 0)
        {
            // Each frame keeps 90% of the speed, e.g. 1.0, 0.9, 0.81, so the coast fades away over
            // time.
            swipeSpeed = Mathf.Lerp(swipeSpeed, 0f, 0.1f);
            // The SmoothDamp target is the current X plus the remaining speed, so the camera eases
            // forward by part of that amount each frame.
            float posX = Mathf.SmoothDamp(mainCamera.transform.position.x, mainCamera.transform.position.x + swipeSpeed, ref velocity, dampTime);
            mainCamera.transform.position = new Vector3(posX, mainCamera.transform.position.y, mainCamera.transform.position.z);
        }

    }


    //check is camera out of X borders, and return camera to borders
    public void Restrict()
    {
        currentCameraPosition = mainCamera.transform.position;

        // The camera is pulled back gradually, so it can stay past a border for several frames
        // after a drag or a coast.
        if (currentCameraPosition.x < leftBorderX)
        {
           float posX = Mathf.SmoothDamp(mainCamera.transform.position.x, leftBorderX, ref velocity, dampTime);
           mainCamera.transform.position = new Vector3(posX, mainCamera.transform.position.y, mainCamera.transform.position.z);
        }

        if (currentCameraPosition.x > rightBorderX)
        {
           float posX = Mathf.SmoothDamp(mainCamera.transform.position.x, rightBorderX, ref velocity, dampTime);
           mainCamera.transform.position = new Vector3(posX, mainCamera.transform.position.y, mainCamera.transform.position.z);
        }

    }
}
