/*
 * Reads keyboard and single-finger touch input each frame and forwards it to one shared
 * InputHandler as enter, held and exit events per InputPhase. The first instance to wake becomes
 * the static Instance, survives scene loads and builds the handler from Cooldown. Later instances
 * remove their own component. Keys produce all three event kinds, while a swipe produces only an
 * InputExit, with its direction remapped to match screen orientation. CurrentInput stays null
 * until the first instance's Awake has run.
 */
using VelteNix.Controls.Model;
using UnityEngine;

namespace VelteNix.Controls
{
    public class InputManagerBehaviour : MonoBehaviour
    {
        /// <summary>
        /// Minimum swipe length in screen pixels from touch start to touch end; the test is strict,
        /// so a swipe of exactly 150 is ignored.
        /// </summary>
        public float minTouchDistanceDelta = 150;
        /// <summary>
        /// Start point of the current one-finger touch, overwritten on each Began phase and read on
        /// Ended.
        /// </summary>
        private Vector2 firstTouchBeganPosition = new Vector2(0, 0);
        public static InputManagerBehaviour Instance;
        private InputHandler _currentInput;
        public InputHandler CurrentInput { get => _currentInput; }
        /// <summary>
        /// Read only when a handler is built, so a changed value takes effect after
        /// RegenInputHandler.
        /// </summary>
        public int Cooldown;
        // Awake is called when the script instance is being loaded.
        private void Awake()
        {
            if (Instance == null)
            {
                Instance = this;
                DontDestroyOnLoad(Instance);
                _currentInput = new InputHandler(Cooldown);
            }
            else
            {
                // Destroys only this component, leaving the duplicate's GameObject in place.
                Destroy(this);
            }
        }

        void Start()
        {
        }
        public void RegenInputHandler()
        {
            // Replaces the handler outright; anything that kept a reference to the old one, such
            // as a BaseInputMenuController, still listens to that old object.
            _currentInput = new InputHandler(Cooldown);
        }
        // Update is called once per frame
        void Update()
        {
            // In the frame a key goes down, GetKeyDown and GetKey are both true, so InputEnter is
            // sent before the first InputPressed; the release frame sends InputExit.
            if (Input.GetKeyDown(KeyCode.Space)) _currentInput.InputEnter(InputPhase.Interact);
            if (Input.GetKey(KeyCode.Space)) _currentInput.InputPressed(InputPhase.Interact);
            if (Input.GetKeyUp(KeyCode.Space)) _currentInput.InputExit(InputPhase.Interact);

            if (Input.GetKeyDown(KeyCode.UpArrow)) _currentInput.InputEnter(InputPhase.Up);
            if (Input.GetKey(KeyCode.UpArrow)) _currentInput.InputPressed(InputPhase.Up);
            if (Input.GetKeyUp(KeyCode.UpArrow)) _currentInput.InputExit(InputPhase.Up);

            if (Input.GetKeyDown(KeyCode.DownArrow)) _currentInput.InputEnter(InputPhase.Down);
            if (Input.GetKey(KeyCode.DownArrow)) _currentInput.InputPressed(InputPhase.Down);
            if (Input.GetKeyUp(KeyCode.DownArrow)) _currentInput.InputExit(InputPhase.Down);

            if (Input.GetKeyDown(KeyCode.LeftArrow)) _currentInput.InputEnter(InputPhase.Left);
            if (Input.GetKey(KeyCode.LeftArrow)) _currentInput.InputPressed(InputPhase.Left);
            if (Input.GetKeyUp(KeyCode.LeftArrow)) _currentInput.InputExit(InputPhase.Left);

            if (Input.GetKeyDown(KeyCode.RightArrow)) _currentInput.InputEnter(InputPhase.Right);
            if (Input.GetKey(KeyCode.RightArrow)) _currentInput.InputPressed(InputPhase.Right);
            if (Input.GetKeyUp(KeyCode.RightArrow)) _currentInput.InputExit(InputPhase.Right);

            if (Input.GetKeyDown(KeyCode.Escape)) _currentInput.InputEnter(InputPhase.Cancel_Menu);
            if (Input.GetKey(KeyCode.Escape)) _currentInput.InputPressed(InputPhase.Cancel_Menu);
            if (Input.GetKeyUp(KeyCode.Escape)) _currentInput.InputExit(InputPhase.Cancel_Menu);

            if (Input.GetKeyDown(KeyCode.LeftControl)) _currentInput.InputEnter(InputPhase.TriggerMenu);
            if (Input.GetKey(KeyCode.LeftControl)) _currentInput.InputPressed(InputPhase.TriggerMenu);
            if (Input.GetKeyUp(KeyCode.LeftControl)) _currentInput.InputExit(InputPhase.TriggerMenu);
           
            // One finger: a swipe is the delta from where it began to where it ended.
            if (Input.touchCount == 1)
            {
                Touch touch = Input.GetTouch(0);
                if (touch.phase == TouchPhase.Began) firstTouchBeganPosition = touch.position;
                if (touch.phase == TouchPhase.Ended)
                {
                    Vector2 delta = touch.position - firstTouchBeganPosition;
                    if (delta.magnitude > minTouchDistanceDelta)
                    {
                        // Portrait and upside-down portrait share one mapping. Every other
                        // orientation goes to the landscape mapping, with right set only for
                        // LandscapeRight.
                        if (Screen.orientation == ScreenOrientation.Portrait || Screen.orientation == ScreenOrientation.PortraitUpsideDown) PortraitSwipeDetector(delta);
                        else LandscapeSwipeDetector(delta, Screen.orientation == ScreenOrientation.LandscapeRight);
                    }
                }
            }
        }
        /// <summary>
        /// Rotates the swipe a quarter turn: in LandscapeRight a rightward swipe becomes Up and an
        /// upward swipe Left, and in any other landscape case each direction is reversed. Example:
        /// delta (200, 50) on LandscapeLeft has the larger x, which is positive, so it sends Down.
        /// When |x| equals |y| neither branch runs and nothing is sent.
        /// </summary>
        private void LandscapeSwipeDetector(Vector2 delta, bool right)//check one finger
        {
            if (Mathf.Abs(delta.x) > Mathf.Abs(delta.y))
            {
                if (delta.x > 0)//right
                {
                    CurrentInput.InputExit(right ? InputPhase.Up : InputPhase.Down);
                    Debug.Log("RightSwipe with 1 touch");
                }
                else//left
                {
                    CurrentInput.InputExit(right ? InputPhase.Down : InputPhase.Up);
                    Debug.Log("LeftSwipe with 1 touch");
                }
            }
            if (Mathf.Abs(delta.x) < Mathf.Abs(delta.y))
            {
                if (delta.y > 0)//up
                {
                    CurrentInput.InputExit(right ? InputPhase.Left : InputPhase.Right);
                    Debug.Log("UpSwipe with 1 touch");
                }
                else//down
                {
                    CurrentInput.InputExit(right ? InputPhase.Right : InputPhase.Left);
                    Debug.Log("DownSwipe with 1 touch");
                }
            }
        }

        /// <summary>
        /// Uses the swipe direction as is: delta (-30, -180) has the larger |y|, which is negative,
        /// so it sends Down. Equal components send nothing.
        /// </summary>
        private void PortraitSwipeDetector(Vector2 delta)//check one finger
        {
            Debug.Log("PortraitSwipeDetector" + delta);
            if (Mathf.Abs(delta.x) > Mathf.Abs(delta.y))
            {
                if (delta.x > 0)//right
                {
                    CurrentInput.InputExit(InputPhase.Right);
                    Debug.Log("RightSwipe with 1 touch");
                }
                else//left
                {
                    CurrentInput.InputExit(InputPhase.Left);
                    Debug.Log("LeftSwipe with 1 touch");
                }
            }
            if (Mathf.Abs(delta.x) < Mathf.Abs(delta.y))
            {
                if (delta.y > 0)//up
                {
                    CurrentInput.InputExit(InputPhase.Up);
                    Debug.Log("UpSwipe with 1 touch");
                }
                else//down
                {
                    CurrentInput.InputExit(InputPhase.Down);
                    Debug.Log("DownSwipe with 1 touch");
                }
            }
        }

    }
}
