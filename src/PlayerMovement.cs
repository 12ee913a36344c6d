using UnityEngine;

public class PlayerMovement : MonoBehaviour
{
    protected SFXManager SFX
    {
        get
        {
            return SFXManager.Instance;
        }
    }
    protected AccesibilityManager ACM
    {
        get
        {
            return AccesibilityManager.Instance;
        }
    }
    protected SharedDataHandler SDH
    {
        get
        {
            return SharedDataHandler.Instance;
        }
    }
    protected LevelChanger LVLC
    {
        get
        {
            return LevelChanger.Instance;
        }
    }
    protected SubtitleManager SUBM
    {
        get
        {
            return SubtitleManager.Instance;
        }
    }
    protected SpeakManager SPKM
    {
        get
        {
            return SpeakManager.Instance;
        }
    }
    protected GameManager GM
    {
        get
        {
            return GameManager.Instance;
        }
    }
    protected Localization LOC
    {
        get
        {
            return Localization.Instance;
        }
    }

    private bool isEnabled = false; // only enabled when playing

    private float separation = .65f;

    private float rotationTime;
    private float inputX = 0;
    private float targetX;


    public bool isMoving = false;

    private bool movementInputEnabled = true;

    public bool movingByCurve = false;

    private int minPositionX = -1;
    private int maxPositionX = 1;

    public bool onHitAnimation = false;

    void Start()
    {
        targetX = transform.position.x;
        VelteNix.Controls.InputManagerBehaviour.Instance.CurrentInput.OnInputExit += MoveTouch;
    }

    private void OnDestroy()
    {
        VelteNix.Controls.InputManagerBehaviour.Instance.CurrentInput.OnInputExit -= MoveTouch;
    }

    private void MoveTouch(object sender, VelteNix.Controls.Model.InputEventArgs e)
    {
        switch (e.IPPhase)
        {
            case VelteNix.Controls.Model.InputPhase.Interact:

                if (GM.gameState == GameManager.GameState.Playing)
                {
                    GM.player.Shoot();
                }
                else if (GM.gameState == GameManager.GameState.Countdown)
                {
                    GM.Accelerate();
                }
                    
                break;

            case VelteNix.Controls.Model.InputPhase.Up:
                if (GM.gameState == GameManager.GameState.Playing)
                {
                    GM.player.SpeedUp(40);
                }
                    
                break;

            case VelteNix.Controls.Model.InputPhase.Down:
                if (GM.gameState == GameManager.GameState.Playing)
                {
                    GM.player.Slowdown(20f);
                }   
                    
                break;

            case VelteNix.Controls.Model.InputPhase.Left:
                MovePosition(-1, 0);
                break;

            case VelteNix.Controls.Model.InputPhase.Right:
                MovePosition(1, 0);
                break;

            case VelteNix.Controls.Model.InputPhase.TriggerMenu:
                GM.Pause();
                break;

            case VelteNix.Controls.Model.InputPhase.Cancel_Menu:
                break;

            case VelteNix.Controls.Model.InputPhase.Tap_SpecialZone:
                break;

        }
    }

    void Update()
    {
        if (!isEnabled) 
        { 
            return; 
        }

#if UNITY_STANDALONE || UNITY_EDITOR
        inputX = Input.GetAxisRaw("Horizontal");

        if (inputX != 0)
        {
            MovePosition(inputX);
        }
#endif

        if (transform.position.x < minPositionX || transform.position.x > maxPositionX)
        {
            if (!onHitAnimation)
            {
                HitWall();
            }
        }
    }

    public void EnableMovement()
    {
        isEnabled = true;
    }

    public void MovePosition(float inputX=0, float duration=0, bool movedByInput=true)
    {
        if (!movementInputEnabled || GM.gameState != GameManager.GameState.Playing) 
        { 
            return; 
        }

        if (!movedByInput) // called by the object curve
        {
            movingByCurve = true;
        }

        if (inputX == 0) 
        { 
            return; 
        }

        targetX = transform.position.x;
        targetX += inputX > 0 ? separation : -separation;
        targetX = Mathf.Round(targetX);

        float dist = Vector3.Distance(transform.position, new Vector3(targetX, transform.position.y, transform.position.z));
        rotationTime = GM.player.rotationTime;

        if (movedByInput) // this way we avoid wobbling when the player collides with the walls
        {
            iTween.RotateTo(gameObject, iTween.Hash(
                "z", (-(dist * 25) * inputX),
                "time", rotationTime,
                "easetype", iTween.EaseType.easeInSine,
                "oncomplete", "RotateBack"
            ));

        }        

        float speed = duration != 0 ? duration : GM.player.movementSpeed;
        iTween.EaseType easeType = movedByInput ? iTween.EaseType.easeInOutSine : iTween.EaseType.linear;

        isMoving = true;
        movementInputEnabled = false;
        iTween.MoveTo(gameObject, iTween.Hash(
            "name", "shipMovementTween",
            "position", new Vector3(targetX, 0, 0),
            "speed", speed,
            "easetype", easeType,
            "oncomplete", "AllowMovementDelayed"
        ));

        if (movedByInput)
        {
            SFX.EmitAudioOnPosition(transform.position, SFX.LaneChangeSounds[1], .55f);
        }

        GM.player.Slowdown(GM.difficulty.SlowDownByCurve);
    }

    public void SnapToTrack()
    {
        targetX = transform.position.x;
        targetX = Mathf.Round(targetX);

        iTween.MoveTo(gameObject, iTween.Hash(
                "name", "shipMovementTween",
                "position", new Vector3(targetX, 0, 0),
                "speed", 0.2f,
                "easetype", iTween.EaseType.easeInOutSine,
                "oncomplete", "AllowMovementDelayed"
            ));

    }

    void HitWall()
    {
        onHitAnimation = true;
        iTween.StopByName(gameObject, "shipMovementTween");

        targetX = transform.position.x;
        targetX = Mathf.Round(Mathf.Clamp(targetX, minPositionX, maxPositionX));
        transform.position = new Vector3(targetX, transform.position.y, transform.position.z);

        GM.player.Hit();

        float time = 1f;
        iTween.PunchPosition(GM.player.graphicsTransform.gameObject, iTween.Hash(
           "x", .3f * transform.position.x,
           "time", time
       ));

        CancelInvoke("FinishHit");
        Invoke("FinishHit", time * 1.1f);
    }

    void FinishHit()
    {
        onHitAnimation = false;
        isMoving = false;
        movementInputEnabled = true;
        GM.HittedWall++;
    }

    void RotateBack()
    {
        iTween.RotateTo(gameObject, iTween.Hash(
            "rotation", new Vector3(0,0,0),
            "time", rotationTime,
            "easetype", iTween.EaseType.easeOutBack
        ));
    }

    void AllowMovementDelayed()
    {
        isMoving = false;

        CancelInvoke("AllowMovement");
        Invoke("AllowMovement", 0.2f);
    }

    public void AllowMovement()
    {
        movementInputEnabled = true;
        movingByCurve = false;
    }
}
