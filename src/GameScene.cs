/*
 * Turns a tap or left click on one of five scene objects into an animator flag on this object, and
 * shows game over once. Start resets the shared static state and time scale each time the scene
 * starts. Update then reads input and converts the screen point to world space. It tests each
 * active object's box collider in a fixed order (alarm clock, desk lamp, bed, slippers, curtain)
 * and stops at the first hit. Once another script sets gameOver, gbs must already be assigned,
 * because it is called then.
 */
using UnityEngine;

public class GameScene : MonoBehaviour
{
    
    /// <summary>
    /// Static, so other scripts can read and set these without a reference, and the values outlive
    /// a scene reload.
    /// </summary>
    public static bool gamePaused = false;
	public static bool gameOver = false;
	/// <summary>
	/// Keeps OnGameOver to one call per game, since Update checks gameOver every frame.
	/// </summary>
	public static bool overShown = false;
	public static int scoreNum = 0;
    public static GameButtons gbs;

    // Objects in scene
    [SerializeField] private GameObject _alarmClock;
    [SerializeField] private GameObject _desklamp;
    [SerializeField] private GameObject _slippers;
    [SerializeField] private GameObject _curtain;
    [SerializeField] private GameObject _bed;


    void Start ()
	{
        // Statics keep their values across scene loads, so a replay would otherwise start paused,
        // over or with the old score.
        gamePaused = false;
		gameOver = false;
		overShown = false;
		scoreNum = 0;
        Time.timeScale = 1f;
    }
	
	void FixedUpdate()
    {
    }

    void Update()
	{
        Vector3 tappedPos = Vector3.zero;
        bool needBlockDetect = false;
        bool objectHit = false;
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            // Any touch counts on every frame it is held, not only the frame it begins, so a held
            // finger repeats detection each frame; the mouse branch fires only on the press frame.
            if (Input.touchCount > 0)
            {
                tappedPos = Camera.main.ScreenToWorldPoint(new Vector3(Input.touches[0].position.x, Input.touches[0].position.y));
                needBlockDetect = true;
            }
        }
        else if (Input.GetMouseButtonDown(0))
        {
            tappedPos = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y));
            needBlockDetect = true;
        }

        if (needBlockDetect)
        {

            if (_alarmClock.activeSelf)// Alarm_Clock
            {

               // The tapped point takes the collider's own z, so Contains compares only x and y.
               if(_alarmClock.GetComponent<BoxCollider2D>().bounds.Contains(new Vector3(tappedPos.x, tappedPos.y, _alarmClock.GetComponent<BoxCollider2D>().bounds.center.z)) == true)
                {
                    gameObject.GetComponent<Animator>().SetBool("TurnOffAlarmClock", true);
                    Debug.Log("alarm clock");
                    objectHit = true;
                }
            }


            // objectHit makes overlapping colliders resolve to the earliest object in this order.
            if (!objectHit && _desklamp.activeSelf)    // Desk_Lamp
            {
                if (_desklamp.GetComponent<BoxCollider2D>().bounds.Contains(new Vector3(tappedPos.x, tappedPos.y, _desklamp.GetComponent<BoxCollider2D>().bounds.center.z)) == true)
                {
                    gameObject.GetComponent<Animator>().SetBool("TurnOnDeskLamp", true);
                    Debug.Log("desk lamp");
                    objectHit = true;
                }
            }


            if (!objectHit && _bed.activeSelf) // Bed
            {
                if (_bed.GetComponent<BoxCollider2D>().bounds.Contains(new Vector3(tappedPos.x, tappedPos.y, _bed.GetComponent<BoxCollider2D>().bounds.center.z)) == true)
                {
                    gameObject.GetComponent<Animator>().SetBool("GetUp", true);
                    Debug.Log("slippers");
                    objectHit = true;
                }
            }

            if (!objectHit && _slippers.activeSelf) // Slippers
            {
                if (_slippers.GetComponent<BoxCollider2D>().bounds.Contains(new Vector3(tappedPos.x, tappedPos.y, _slippers.GetComponent<BoxCollider2D>().bounds.center.z)) == true)
                {
                    gameObject.GetComponent<Animator>().SetBool("PutOnSlipers", true);
                    Debug.Log("slippers");
                    objectHit = true;
                }
            }


            if (!objectHit && _curtain.activeSelf) // Curtain
            {
                if (_curtain.GetComponent<BoxCollider2D>().bounds.Contains(new Vector3(tappedPos.x, tappedPos.y, _curtain.GetComponent<BoxCollider2D>().bounds.center.z)) == true)
                {
                    gameObject.GetComponent<Animator>().SetBool("GragCurtain", true);
                    Debug.Log("curtain");
                }
            }
        }

        if (gameOver == true && overShown == false)
		{
			// Set before the call so later frames skip this block.
			overShown = true;
			gbs.OnGameOver ();
		}
	}
}
