/*
 * Moves a sprite character along one axis at a time and makes each manual stop land on a half-unit
 * grid. Each Update, CharacterMove runs only while isControl is set. It turns touches on the
 * on-screen cross keys, or WASD off mobile, into isMove request flags. MoveLeft/Right/Top/Bottom
 * turn those flags into a speed and a moveState, and the position is advanced by that speed each
 * frame. Stopping or turning goes through StopReady, which picks a target coordinate, and then
 * StopMove, which runs once the character reaches it. Scripted moves hand motion to iTween and end
 * in MoveComplete, while Check, Hide and Dead link the character to events, hiding and death.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.EventSystems;

public class MyCharacterController : MonoBehaviour {
    /// <summary>
    /// Stop means idle; the other values are both the current travel direction and, in Update, the
    /// animator bool that is set each frame.
    /// </summary>
    public enum MoveState { Left, Right, Top, Bottom, Stop }
    public MoveState moveState = MoveState.Stop;
    /// <summary>
    /// Facing direction kept apart from moveState so it survives a stop; Check uses it to pick
    /// which side's WallCollider to query for events.
    /// </summary>
    public enum DirState { Left, Right, Top, Bottom }
    public DirState dirState = DirState.Top;

    public Menu menu;
    private CutScene cutScene;

    public bool isPlayer;
    public bool isEnemy;
    public bool isControl;

    public Animator animator;
    /// <summary>
    /// Units per second applied in CharacterMove; set by the Move* methods and zeroed only in
    /// StopMove.
    /// </summary>
    private Vector2 speed = new Vector2(0, 0);
    public float walkSpeed = 2f;
    public float runSpeed = 6f;
    public const float animatorWalkSpeed = 1.25f;
    public const float animatorRunSpeed = 2f;

    private SpriteRenderer spriteRenderer;
    /// <summary>
    /// Seconds per half-unit used when SetEventMove/SetEventMoveAdd derive a duration from a walk
    /// sentinel (moveTime -1); moveCellRun is the run counterpart (moveTime -2).
    /// </summary>
    public static float moveCellWalk = 0.25f;
    public static float moveCellRun = 0.083f;
    /// <summary>
    /// Grid step for StopReady's snapping: stop targets are always whole or half units.
    /// </summary>
    private const float adJust = 0.5f;
    /// <summary>
    /// Idle sprites: index 0-3 face left, right, top, bottom on land, and 4-7 are the same four
    /// directions in water.
    /// </summary>
    public Sprite[] sprits;
    private Vector3 currentPosition;

    /// <summary>
    /// Reused each frame by TouchController so UI raycasts do not allocate a new pointer or result
    /// list per touch.
    /// </summary>
    PointerEventData pointer = new PointerEventData(EventSystem.current);
    List<RaycastResult> raycastResults = new List<RaycastResult>();
    /// <summary>
    /// Finger ids currently on a cross key, so a release ends movement only when that finger had
    /// been steering.
    /// </summary>
    List<int> touchFingerList = new List<int>();

    public bool isWater;
    public bool isRun;

    /// <summary>
    /// Set together with isReadyStopMove by StopReady and cleared by StopMove (or by the Stop case
    /// in CharacterMove); while it is set the Move* methods refuse to start a new move.
    /// </summary>
    bool isStop;
    float stopPosition; //地面に止まる座標
    bool isReadyStopMove;

    bool isMoveLeft;
    bool isMoveRight;
    bool isMoveTop;
    bool isMoveBottom;

    public GameObject leftKey;
    public GameObject rightKey;
    public GameObject topKey;
    public GameObject bottomKey;
    public GameObject runButton;
    public GameObject walkButton;

    public WallCollider leftCollider;
    public WallCollider rightCollider;
    public WallCollider topCollider;
    public WallCollider bottomCollider;

    /// <summary>
    /// tempDir is the facing applied when a scripted move completes; tempFixedMove, when not empty,
    /// replaces moveState in choosing the walk animation during that move.
    /// </summary>
    bool isTouchCrossKey;
    string tempDir;
    string tempFixedMove = string.Empty;

    public void Awake() {
        animator = GetComponent<Animator>();
        spriteRenderer = GetComponent<SpriteRenderer>();
    }

    private void Start() {
        cutScene = GameObject.Find("CutScene").GetComponent<CutScene>();
        // On a scene change the player takes over the position, facing and run mode saved in
        // FadeManager; the flag is cleared first so the takeover happens once.
        if(isPlayer && FadeManager.Instance.isTakeOver) {
            FadeManager.Instance.isTakeOver = false;
            transform.localPosition = FadeManager.Instance.position;
            SetEventDir(FadeManager.Instance.dir);
            // SwitchRun stores the negation of its argument, so passing the negated saved value
            // restores isRun exactly.
            SwitchRun(!FadeManager.Instance.isRun);
            FadeManager.Instance.enemyPosition = transform.localPosition;
        }
        if (FadeManager.Instance.isSuccessEscape) {
            Invoke("SuccessEscepe", 0.5f);
        }
    }

    void Update() {
        // When isControl is false, input and manual motion are skipped, but the hide timer and
        // animation bools below still update.
        if (isControl) {
            CharacterMove();
        }
        // While hidden during a chase, once the random hideTime has passed the chase ends; because
        // isChase is then false, this block runs once per hide.
        if (isHide && FadeManager.Instance.isChase) {
            hideElapsedTime += Time.deltaTime;
            if(hideElapsedTime>=hideTime) {
                SoundManager.Instance.PlaySE("gatyabatan");
                FadeManager.Instance.isChase = false;
                Vibration.Cancel();
            }
        }

        // The animator bool for the current direction is re-asserted every frame; a fixed-move
        // direction from a scripted move takes priority over moveState, and the W variants are
        // used in water.
        if(tempFixedMove != string.Empty) {
            switch (tempFixedMove) {
                case "Left":
                    if (isWater) {
                        animator.SetBool("LeftW", true);
                    }
                    else {
                        animator.SetBool("Left", true);
                    }
                    break;
                case "Right":
                    if (isWater) {
                        animator.SetBool("RightW", true);
                    }
                    else {
                        animator.SetBool("Right", true);
                    }
                    break;
                case "Top":
                    if (isWater) {
                        animator.SetBool("TopW", true);
                    }
                    else {
                        animator.SetBool("Top", true);
                    }
                    break;
                case "Bottom":
                    if (isWater) {
                        animator.SetBool("BottomW", true);
                    }
                    else {
                        animator.SetBool("Bottom", true);
                    }
                    break;
            }
        }
        else {
            switch (moveState) {
                case MoveState.Left:
                    if (isWater) {
                        animator.SetBool("LeftW", true);
                    }
                    else {
                        animator.SetBool("Left", true);
                    }
                    break;
                case MoveState.Right:
                    if (isWater) {
                        animator.SetBool("RightW", true);
                    }
                    else {
                        animator.SetBool("Right", true);
                    }
                    break;
                case MoveState.Top:
                    if (isWater) {
                        animator.SetBool("TopW", true);
                    }
                    else {
                        animator.SetBool("Top", true);
                    }
                    break;
                case MoveState.Bottom:
                    if (isWater) {
                        animator.SetBool("BottomW", true);
                    }
                    else {
                        animator.SetBool("Bottom", true);
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Raycasts the UI at one touch point and reads only the topmost hit. If that hit is a cross
    /// key while a move request is already pending, StopReady runs first so a change of direction
    /// always snaps to the grid before the new direction starts.
    /// </summary>
    private void TouchController(Vector2 position) {
        raycastResults.Clear();
        pointer.position = position;
        EventSystem.current.RaycastAll(pointer, raycastResults);
        if (raycastResults.Count == 0) return;
        if (raycastResults[0].gameObject.name == leftKey.name || raycastResults[0].gameObject.name == rightKey.name ||
           raycastResults[0].gameObject.name == topKey.name || raycastResults[0].gameObject.name == bottomKey.name) {
            if (isMoveLeft || isMoveRight || isMoveTop || isMoveBottom) StopReady();
        }
        // The hit is matched against literal names here, while the check above compares with the
        // key objects' names; a request flag is set only when they coincide.
        switch (raycastResults[0].gameObject.name) {
            case "Left":
                isMoveLeft = true;
                break;
            case "Right":
                isMoveRight = true;
                break;
            case "Top":
                isMoveTop = true;
                break;
            case "Bottom":
                isMoveBottom = true;
                break;
        }
    }

    private void CharacterMove() {
        // Touch input is read on Android and iOS; every other platform uses the keyboard branch.
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
            if (!isStop) {
                // Movement ends when no finger is on screen; the finger list is cleared as well so
                // stale ids cannot block a later release.
                if (Input.touchCount <= 0 && moveState != MoveState.Stop) {
                    touchFingerList.Clear();
                    StopReady();
                }
                for (int i = 0; i < Input.touchCount; i++) {
                    Touch touch = Input.GetTouch(i);
                    if (touch.phase == TouchPhase.Began || touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Stationary) {
                        TouchController(touch.position);
                        // A finger is recorded if any UI object under it, not only the topmost, is
                        // a cross key.
                        for (int j = 0; j < raycastResults.Count; j++) {
                            if (raycastResults[j].gameObject.name != leftKey.name && raycastResults[j].gameObject.name != rightKey.name &&
                               raycastResults[j].gameObject.name != topKey.name && raycastResults[j].gameObject.name != bottomKey.name) continue;
                            if (!touchFingerList.Contains(touch.fingerId)) {
                                touchFingerList.Add(touch.fingerId);
                            }
                        }
                    }
                    else if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled) {
                        // Only a finger that was on a cross key stops the character when lifted,
                        // so releasing another button leaves the move running.
                        if (touchFingerList.Contains(touch.fingerId)) {
                            touchFingerList.Remove(touch.fingerId);
                            StopReady();
                        }
                    }
                }
            }
        }
        else {
            // Keys are checked in the order A, D, W, S, so with several held only the first takes
            // effect; a pending request is first turned into a stop.
            if (Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.D) || Input.GetKey(KeyCode.W) || Input.GetKey(KeyCode.S)) {
                if (isMoveLeft || isMoveRight || isMoveTop || isMoveBottom) StopReady();
                if (Input.GetKey(KeyCode.A)) {
                    isMoveLeft = true;
                }
                else if (Input.GetKey(KeyCode.D)) {
                    isMoveRight = true;
                }
                else if (Input.GetKey(KeyCode.W)) {
                    isMoveTop = true;
                }
                else if (Input.GetKey(KeyCode.S)) {
                    isMoveBottom = true;
                }
            }
            if (Input.GetKeyUp(KeyCode.A) || Input.GetKeyUp(KeyCode.D) || Input.GetKeyUp(KeyCode.W) || Input.GetKeyUp(KeyCode.S)) {
                StopReady();
            }

            if (Input.GetKeyDown(KeyCode.Space)) {
                Check(string.Empty);
            }
            if (Input.GetKeyDown(KeyCode.R)) {
                // Passing the current isRun makes SwitchRun toggle it.
                SwitchRun(isRun);
            }
        }

        // Only the wall on the side of travel is checked, horizontal first; hitting it starts a
        // snapped stop instead of an instant halt.
        if (speed.x < 0) {
            if (leftCollider.isCollision) {
                StopReady();
            }
        }
        else if (speed.x > 0) {
            if (rightCollider.isCollision) {
                StopReady();
            }
        }
        else if (speed.y > 0) {
            if (topCollider.isCollision) {
                StopReady();
            }
        }
        else if (speed.y < 0) {
            if (bottomCollider.isCollision) {
                StopReady();
            }
        }

        // While a stop is pending, the character keeps its speed until it reaches or passes
        // stopPosition on its axis, then is halted, placed exactly on stopPosition and shown with
        // the idle sprite for that direction.
        if (isReadyStopMove) {
            switch (moveState) {
                case MoveState.Left:
                    if (transform.localPosition.x <= stopPosition) {
                        StopMove();
                        currentPosition = transform.localPosition;
                        currentPosition.x = stopPosition;
                        transform.localPosition = currentPosition;
                        if (isWater) {
                            spriteRenderer.sprite = sprits[4];
                        }
                        else {
                            spriteRenderer.sprite = sprits[0];
                        }
                    }
                    break;
                case MoveState.Right:
                    if (transform.localPosition.x >= stopPosition) {
                        StopMove();
                        currentPosition = transform.localPosition;
                        currentPosition.x = stopPosition;
                        transform.localPosition = currentPosition;
                        if (isWater) {
                            spriteRenderer.sprite = sprits[5];
                        }
                        else {
                            spriteRenderer.sprite = sprits[1];
                        }
                    }
                    break;
                case MoveState.Top:
                    if (transform.localPosition.y >= stopPosition) {
                        StopMove();
                        currentPosition = transform.localPosition;
                        currentPosition.y = stopPosition;
                        transform.localPosition = currentPosition;
                        if (isWater) {
                            spriteRenderer.sprite = sprits[6];
                        }
                        else {
                            spriteRenderer.sprite = sprits[2];
                        }
                    }
                    break;
                case MoveState.Bottom:
                    if (transform.localPosition.y <= stopPosition) {
                        StopMove();
                        currentPosition = transform.localPosition;
                        currentPosition.y = stopPosition;
                        transform.localPosition = currentPosition;
                        if (isWater) {
                            spriteRenderer.sprite = sprits[7];
                        }
                        else {
                            spriteRenderer.sprite = sprits[3];
                        }
                    }
                    break;
                // A stop requested while idle has no axis to finish on, so the pending flags are
                // simply cleared here.
                case MoveState.Stop:
                    isReadyStopMove = false;
                    isStop = false;
                    break;
            }
        }

        // The Move* methods clear their own flag once a move starts, so these act as one-shot
        // requests; on touch devices a held key re-sets them each frame.
        if (isMoveLeft) {
            MoveLeft();
        }
        if (isMoveRight) {
            MoveRight();
        }
        if (isMoveTop) {
            MoveTop();
        }
        if (isMoveBottom) {
            MoveBottom();
        }

        // Motion is integrated by hand from speed and frame time; scripted iTween moves leave
        // speed at zero, so this adds nothing during them.
        currentPosition = transform.localPosition;
        currentPosition.x += speed.x * Time.deltaTime;
        currentPosition.y += speed.y * Time.deltaTime;
        transform.position = currentPosition;
    }

    /// <summary>
    /// Confirms the item chosen in the menu, closes the item view, and runs the same facing check
    /// as the action key with that item.
    /// </summary>
    public void ItemCheck() {
        SoundManager.Instance.PlaySE("ok");
        menu.Close_ItemUse();

        Check(menu.equipItem);
    }

    /// <summary>
    /// Offers the action to the events on the WallCollider in front of the character. Only events
    /// flagged for this side and not of the trigger-enter or trigger-exit kind are tried, in list
    /// order, and the first whose Action returns true ends the search. An empty equipItem means a
    /// plain inspection.
    /// </summary>
    public void Check(string equipItem) {
        bool isEventStart = false;
        switch (dirState) {
            case DirState.Left:
                if (leftCollider.onEvents != null) {
                    for (int i = 0; i < leftCollider.onEvents.Count; i++) {
                        if (leftCollider.onEvents[i].left && !leftCollider.onEvents[i].isOnTriggerEnter && !leftCollider.onEvents[i].isOnTriggerExit) {
                            isEventStart = leftCollider.onEvents[i].Action(equipItem);
                            if (isEventStart) break;
                        }
                    }
                }
                break;
            case DirState.Right:
                if (rightCollider.onEvents != null) {
                    for (int i = 0; i < rightCollider.onEvents.Count; i++) {
                        if (rightCollider.onEvents[i].right && !rightCollider.onEvents[i].isOnTriggerEnter && !rightCollider.onEvents[i].isOnTriggerExit) {
                            isEventStart = rightCollider.onEvents[i].Action(equipItem);
                            if (isEventStart) break;
                        }
                    }
                }
                break;
            case DirState.Top:
                if (topCollider.onEvents != null) {
                    for (int i = 0; i < topCollider.onEvents.Count; i++) {
                        if (topCollider.onEvents[i].top && !topCollider.onEvents[i].isOnTriggerEnter && !topCollider.onEvents[i].isOnTriggerExit) {
                            isEventStart = topCollider.onEvents[i].Action(equipItem);
                            if (isEventStart) break;
                        }
                    }
                }
                break;
            case DirState.Bottom:
                if (bottomCollider.onEvents != null) {
                    for (int i = 0; i < bottomCollider.onEvents.Count; i++) {
                        if (bottomCollider.onEvents[i].bottom && !bottomCollider.onEvents[i].isOnTriggerEnter && !bottomCollider.onEvents[i].isOnTriggerExit) {
                            isEventStart = bottomCollider.onEvents[i].Action(equipItem);
                            if (isEventStart) break;
                        }
                    }
                }
                break;
        }
        // If an item was used and no event accepted it, a narration line reports that the item was
        // used and nothing happened; the item name comes from ItemManager by key.
        if(equipItem != string.Empty && !isEventStart) {
            cutScene.Message("ナレ,ナレ,"+ ItemManager.Instance.items[equipItem].name + "を使った。\\しかし何も起こらなかった。");
        }
        isEventStart = false;
        // The selected item is consumed on every check, whether or not an event ran.
        menu.equipItem = string.Empty;
    }

    /// <summary>
    /// Takes the previous state and stores its negation, so SwitchRun(isRun) toggles. Animator
    /// speed follows the new mode. The run button is shown while running and the walk button while
    /// walking; both are skipped when walkButton is null.
    /// </summary>
    public void SwitchRun(bool wasRun) {
        this.isRun = !wasRun;
        if (this.isRun) {
            animator.speed = MyCharacterController.animatorRunSpeed;
            if (walkButton != null) {
                walkButton.SetActive(false);
                runButton.SetActive(true);
            }
        }
        else {
            if (walkButton != null) {
                walkButton.SetActive(true);
                runButton.SetActive(false);
            }
            animator.speed = MyCharacterController.animatorWalkSpeed;
        }
    } 

    /// <summary>
    /// Re-enables the animator, which StopMove and MoveComplete turn off, and matches its playback
    /// speed to the run mode.
    /// </summary>
    private void Move() {
        animator.enabled = true;
        if (isRun) {
            animator.speed = MyCharacterController.animatorRunSpeed;
        }
        else {
            animator.speed = MyCharacterController.animatorWalkSpeed;
        }
    }
    /// <summary>
    /// Each frame a request is pending: against a wall, an idle character only turns to face it,
    /// while a moving one starts a stop. Moving on another direction also starts a stop instead of
    /// turning, so turns always pass through a snapped halt. Otherwise the left move starts, unless
    /// a stop is still pending.
    /// </summary>
    public void MoveLeft() {
        if (leftCollider.isCollision) {
            if (moveState == MoveState.Stop) {
                SetEventDir("Left");
            }
            else {
                StopReady();
            }
            return;
        }
        if (moveState == MoveState.Right || moveState == MoveState.Top || moveState == MoveState.Bottom) {
            StopReady();
            return;
        }
        if (isStop) return;
        moveState = MoveState.Left;
        dirState = DirState.Left;
        isMoveLeft = false;
        Move();
        if (isRun) {
            speed.x = -runSpeed;
        }
        else {
            speed.x = -walkSpeed;
        }
    }
    /// <summary>
    /// Mirror of MoveLeft for the right side and positive x speed.
    /// </summary>
    public void MoveRight() {
        if (rightCollider.isCollision) {
            if (moveState == MoveState.Stop) {
                SetEventDir("Right");
            }
            else {
                StopReady();
            }
            return;
        }
        if (moveState == MoveState.Left || moveState == MoveState.Top || moveState == MoveState.Bottom) {
            StopReady();
            return;
        }
        if (isStop) return;
        moveState = MoveState.Right;
        dirState = DirState.Right;
        isMoveRight = false;
        Move();
        if (isRun) {
            speed.x = runSpeed;
        }
        else {
            speed.x = walkSpeed;
        }
    }
    /// <summary>
    /// Mirror of MoveLeft for upward motion; the y speed is positive.
    /// </summary>
    public void MoveTop() {
        if (topCollider.isCollision) {
            if (moveState == MoveState.Stop) {
                SetEventDir("Top");
            }
            else {
                StopReady();
            }
            return;
        }
        if (moveState == MoveState.Left || moveState == MoveState.Right || moveState == MoveState.Bottom) {
            StopReady();
            return;
        }
        if (isStop) return;
        moveState = MoveState.Top;
        dirState = DirState.Top;
        isMoveTop = false;
        Move();
        if (isRun) {
            speed.y = runSpeed;
        }
        else {
            speed.y = walkSpeed;
        }
    }
    /// <summary>
    /// Mirror of MoveLeft for downward motion; the y speed is negative.
    /// </summary>
    public void MoveBottom() {
        if (bottomCollider.isCollision) {
            if (moveState == MoveState.Stop) {
                SetEventDir("Bottom");
            }
            else {
                StopReady();
            }
            return;
        }
        if (moveState == MoveState.Left || moveState == MoveState.Right || moveState == MoveState.Top) {
            StopReady();
            return;
        }
        if (isStop) return;
        moveState = MoveState.Bottom;
        dirState = DirState.Bottom;
        isMoveBottom = false;
        Move();
        if (isRun) {
            speed.y = -runSpeed;
        }
        else {
            speed.y = -walkSpeed;
        }
    }

    /// <summary>
    /// Stops at a coordinate given by the caller instead of the computed grid point; it is ignored
    /// while another stop is pending, like the parameterless form.
    /// </summary>
    public void StopReady(float stopPosition) {
        if (isStop || isReadyStopMove) return;
        this.stopPosition = stopPosition;
        isReadyStopMove = true;
        isStop = true;
        isMoveLeft = false;
        isMoveRight = false;
        isMoveTop = false;
        isMoveBottom = false;
    }

    /// <summary>
    /// Starts a stop at the next half-unit point ahead on the axis of travel; later calls do
    /// nothing until StopMove or the Stop case clears the flags. When idle, stopPosition is left
    /// unchanged.
    /// </summary>
    public void StopReady() {
        if (isStop || isReadyStopMove) return;
        isReadyStopMove = true;
        isStop = true;
        isMoveLeft = false;
        isMoveRight = false;
        isMoveTop = false;
        isMoveBottom = false;

        float y = transform.localPosition.y;
        // The cast truncates toward zero, so for negative coordinates the fraction is negative,
        // and each direction therefore has separate branches for each sign.
        int yInt = (int)y;
        float yFloat = y - yInt;
        float x = transform.localPosition.x;
        int xInt = (int)x;
        float xFloat = x - xInt;

        switch (moveState) {
            // Left, e.g. x = 1.3: fraction 0.3 gives stop 1; x = 1.7 gives 1.5; x = -1.3 (int -1,
            // fraction -0.3) gives -1.5; x = -1.7 gives -2.
            case MoveState.Left:
                if(x <= 0) {
                    if (xFloat > -adJust) {
                        stopPosition = xInt - adJust;
                    }
                    else {
                        stopPosition = xInt - 1;
                    }
                }
                else {
                    if (xFloat > adJust) {
                        stopPosition = xInt + adJust;
                    }
                    else {
                        stopPosition = xInt;
                    }
                }
                break;
            // Right, e.g. x = 1.3 gives stop 1.5; x = 1.7 gives 2; x = -1.3 gives -1; x = -1.7
            // gives -1.5.
            case MoveState.Right:
                if(x > 0) {
                    if (xFloat >= adJust) {
                        stopPosition = xInt + 1;
                    }
                    else {
                        stopPosition = xInt + adJust;
                    }
                }
                else {
                    if (xFloat <= -adJust) {
                        stopPosition = xInt - adJust;
                    }
                    else {
                        stopPosition = xInt;
                    }
                }
                break;
            // Top rounds y up to the next half unit the same way Right does for x, e.g. y = 0.2
            // gives 0.5 and y = -0.7 gives -0.5.
            case MoveState.Top:
                if(y > 0) {
                    if (yFloat >= adJust) {
                        stopPosition = yInt + 1;
                    }
                    else {
                        stopPosition = yInt + adJust;
                    }
                }
                else {
                    if (yFloat >= -adJust) {
                        stopPosition = yInt;
                    }
                    else {
                        stopPosition = yInt - adJust;
                    }
                }
                break;
            // Bottom rounds y down the same way Left does for x, e.g. y = 1.3 gives 1 and y = -0.2
            // gives -0.5.
            case MoveState.Bottom:
                if (y > 0) {
                    if (yFloat > adJust) {
                        stopPosition = yInt + adJust;
                    }
                    else {
                        stopPosition = yInt;
                    }
                }
                else {
                    if (yFloat > -adJust) {
                        stopPosition = yInt - adJust;
                    }
                    else {
                        stopPosition = yInt - 1;
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Ends any movement: halts speed, freezes and clears the animator, and clears every request
    /// and stop flag so new input is accepted.
    /// </summary>
    public void StopMove() {
        animator.enabled = false;
        speed.x = 0;
        speed.y = 0;
        AnimatorReset();
        moveState = MoveState.Stop;
        isReadyStopMove = false;
        isStop = false;
        isMoveLeft = false;
        isMoveRight = false;
        isMoveTop = false;
        isMoveBottom = false;
    }

    /// <summary>
    /// Clears every direction bool, land and water, so exactly one can be set afterwards; it does
    /// nothing if the animator is missing.
    /// </summary>
    public void AnimatorReset() {
        if (animator) {
            animator.SetBool("Left", false);
            animator.SetBool("Right", false);
            animator.SetBool("Top", false);
            animator.SetBool("Bottom", false);
            animator.SetBool("LeftW", false);
            animator.SetBool("RightW", false);
            animator.SetBool("TopW", false);
            animator.SetBool("BottomW", false);
        }
    }
    /// <summary>
    /// Faces a direction and ends in the idle state: MoveComplete shows the idle sprite for the
    /// moveState set here and then sets Stop. An unknown string changes no direction. tempDir is
    /// cleared before MoveComplete because MoveComplete calls back here while tempDir is non-empty.
    /// </summary>
    public void SetEventDir(string dir) {
        AnimatorReset();
        switch (dir) {
            case "Left":
                moveState = MoveState.Left;
                dirState = DirState.Left;
                break;
            case "Right":
                moveState = MoveState.Right;
                dirState = DirState.Right;
                break;
            case "Top":
                moveState = MoveState.Top;
                dirState = DirState.Top;
                break;
            case "Bottom":
                moveState = MoveState.Bottom;
                dirState = DirState.Bottom;
                break;
        }
        tempDir = string.Empty;
        MoveComplete();
    }

    /// <summary>
    /// Changes facing and idle sprite only; moveState is untouched, so an ongoing move keeps its
    /// direction.
    /// </summary>
    public void SetDir(string dir) {
        // アニメーションを停止
        animator.enabled = false;

        switch (dir) {
            case "Left":
                dirState = DirState.Left;
                if (isWater) {
                    spriteRenderer.sprite = sprits[4];
                }
                else {
                    spriteRenderer.sprite = sprits[0];
                }
                break;
            case "Right":
                dirState = DirState.Right;
                if (isWater) {
                    spriteRenderer.sprite = sprits[5];
                }
                else {
                    spriteRenderer.sprite = sprits[1];
                }
                break;
            case "Top":
                dirState = DirState.Top;
                if (isWater) {
                    spriteRenderer.sprite = sprits[6];
                }
                else {
                    spriteRenderer.sprite = sprits[2];
                }
                break;
            case "Bottom":
                dirState = DirState.Bottom;
                if (isWater) {
                    spriteRenderer.sprite = sprits[7];
                }
                else {
                    spriteRenderer.sprite = sprits[3];
                }
                break;
        }
    }

    /// <summary>
    /// Scripted walk to an absolute local position via iTween. The larger axis difference picks
    /// moveState, and a tie goes to the vertical axis; with no difference at all it becomes Bottom.
    /// A moveTime of -2 or less means run pacing and -1 or less means walk pacing; any other value
    /// is used as given. The isRun argument only sets the animator speed.
    /// </summary>
    public void SetEventMove(float moveX, float moveY, float moveTime, bool isRun, string dir, string fixedMove) {
        AnimatorReset();
        tempDir = dir;
        tempFixedMove = fixedMove;

        animator.enabled = true;
        if (isRun) {
            animator.speed = MyCharacterController.animatorRunSpeed;
        }
        else {
            animator.speed = MyCharacterController.animatorWalkSpeed;
        }

        float pX = transform.localPosition.x;
        float pY = transform.localPosition.y;
        float abs_x = pX - moveX;
        if (abs_x < 0) {
            abs_x *= -1;
        }
        float abs_y = pY - moveY;
        if (abs_y < 0) {
            abs_y *= -1;
        }

        // Example: 2 units horizontally at walk pacing takes (2 / 0.5) * 0.25 = 1 second; at run
        // pacing, 4 * 0.083 = 0.332 seconds.
        if (abs_x > abs_y) {
            if (moveTime <= -2f) {
                moveTime = (abs_x / 0.5f) * moveCellRun;
            }
            else if(moveTime <= -1f) {
                moveTime = (abs_x / 0.5f) * moveCellWalk; 
            }

            if (moveX > pX) {
                moveState = MoveState.Right;
            }
            else {
                moveState = MoveState.Left;
            }
        }
        else {
            if (moveTime <= -2f) {
                moveTime = (abs_y / 0.5f) * moveCellRun;
            }
            else if (moveTime <= -1f) {
                moveTime = (abs_y / 0.5f) * moveCellWalk;
            }

            if (moveY > pY) {
                moveState = MoveState.Top;
            }
            else {
                moveState = MoveState.Bottom;
            }
        }

        // On arrival iTween calls MoveComplete on this object, which applies tempDir or returns to
        // idle.
        iTween.MoveTo(this.gameObject, iTween.Hash("position", new Vector2(moveX, moveY), "time", moveTime,
            "islocal", true, "easeType", "linear", "oncomplete", "MoveComplete", "oncompletetarget", this.gameObject));
    }

    /// <summary>
    /// Same as SetEventMove, but moveX and moveY are an offset from the current position, so the
    /// direction comes from their signs.
    /// </summary>
    public void SetEventMoveAdd(float moveX, float moveY, float moveTime, bool isRun, string dir, string fixedMove) {
        AnimatorReset();
        tempDir = dir;
        tempFixedMove = fixedMove;
        animator.enabled = true;
        if (isRun) {
            animator.speed = MyCharacterController.animatorRunSpeed;
        }
        else {
            animator.speed = MyCharacterController.animatorWalkSpeed;
        }

        float abs_x = moveX < 0 ? -moveX : moveX;
        float abs_y = moveY < 0 ? -moveY : moveY;

        if (abs_x > abs_y) {
            if (moveTime <= -2f) {
                moveTime = (abs_x / 0.5f) * moveCellRun;
            }
            else if (moveTime <= -1f) {
                moveTime = (abs_x / 0.5f) * moveCellWalk;
            }

            if (moveX > 0) {
                moveState = MoveState.Right;
            }
            else {
                moveState = MoveState.Left;
            }
        }
        else {
            if (moveTime <= -2f) {
                moveTime = (abs_y / 0.5f) * moveCellRun;
            }
            else if (moveTime <= -1f) {
                moveTime = (abs_y / 0.5f) * moveCellWalk;
            }

            if (moveY > 0) {
                moveState = MoveState.Top;
            }
            else {
                moveState = MoveState.Bottom;
            }
        }

        iTween.MoveAdd(this.gameObject, iTween.Hash("amount", new Vector3(moveX, moveY,0), "time", moveTime,
            "islocal", true, "easeType", "linear", "oncomplete", "MoveComplete", "oncompletetarget", this.gameObject));
    }
    /// <summary>
    /// Ends a scripted move: if a final facing was given, SetEventDir applies it (and clears
    /// tempDir, which stops the recursion); otherwise the animator is frozen on the idle sprite of
    /// the travel direction.
    /// </summary>
    public void MoveComplete() {
        tempFixedMove = string.Empty;
        if (tempDir != string.Empty) {
            SetEventDir(tempDir);
        }
        else {
            AnimatorReset();
            // アニメーションを停止
            animator.enabled = false;
            StopDir();
            moveState = MoveState.Stop;
        }
    }

    /// <summary>
    /// Shows the idle sprite for moveState; with Stop the sprite is left as it is.
    /// </summary>
    public void StopDir() {
        switch (moveState) {
            case MoveState.Left:
                if (isWater) {
                    spriteRenderer.sprite = sprits[4];
                }
                else {
                    spriteRenderer.sprite = sprits[0];
                }
                break;
            case MoveState.Right:
                if (isWater) {
                    spriteRenderer.sprite = sprits[5];
                }
                else {
                    spriteRenderer.sprite = sprits[1];
                }
                break;
            case MoveState.Top:
                if (isWater) {
                    spriteRenderer.sprite = sprits[6];
                }
                else {
                    spriteRenderer.sprite = sprits[2];
                }
                break;
            case MoveState.Bottom:
                if (isWater) {
                    spriteRenderer.sprite = sprits[7];
                }
                else {
                    spriteRenderer.sprite = sprits[3];
                }
                break;
        }
    }

    /// <summary>
    /// Switches the current move's animation between land and water variants at once, instead of
    /// waiting for the next Update.
    /// </summary>
    public void SetWater(bool isWater) {
        this.isWater = isWater;
        AnimatorReset();
        switch (moveState) {
            case MoveState.Left:
                if (this.isWater) {
                    animator.SetBool("LeftW", true);
                }
                else {
                    animator.SetBool("Left", true);
                }
                break;
            case MoveState.Right:
                if (this.isWater) {
                    animator.SetBool("RightW", true);
                }
                else {
                    animator.SetBool("Right", true);
                }
                break;
            case MoveState.Top:
                if (this.isWater) {
                    animator.SetBool("TopW", true);
                }
                else {
                    animator.SetBool("Top", true);
                }
                break;
            case MoveState.Bottom:
                if (this.isWater) {
                    animator.SetBool("BottomW", true);
                }
                else {
                    animator.SetBool("Bottom", true);
                }
                break;
        }
    }

    public bool isHide;
    private float hideTime;
    private float hideElapsedTime;
    System.Random rand = new System.Random();
    /// <summary>
    /// Hides the character; isHide stays false when the enemy is inside the hiding place, so the
    /// chase timer in Update and the death guard do not apply. During a chase the music stops, a
    /// vibration pattern starts, and a whole-second hide time from 5 to 14 is drawn for Update to
    /// count against.
    /// </summary>
    public void Hide(bool isEnemyInside) {
        if(!isEnemyInside) isHide = true;
        else isHide = false;
        if (FadeManager.Instance.isChase) {
            SoundManager.Instance.StopAllBGM();
            long[] pattern = { 1500, 75, 200, 75 };
            Vibration.Vibrate(pattern, 0);
            hideTime = rand.Next(5, 15);
            hideElapsedTime = 0;
        }
        menu.controlPanel.SetActive(false);
        menu.hidePanel.SetActive(true);
        menu.hidePanel.GetComponent<FadeImageManagerAttach>().FadeOut(0f, 1f, 0.5f);
    }
    /// <summary>
    /// Fades the hide panel away and returns control after one second, matching the fade length.
    /// </summary>
    public void HideExit() {
        SoundManager.Instance.PlaySE("cancel");
        menu.hidePanel.GetComponent<FadeImageManagerAttach>().FadeIn(1f, 0f, 0.5f);
        Vibration.Cancel();
        Invoke("_HideExit", 1f);
    }
    /// <summary>
    /// Deactivating and reactivating the object runs OnDisable and OnEnable on its components
    /// before play resumes; the encounter check follows a second later.
    /// </summary>
    public void _HideExit() {
        menu.hidePanel.SetActive(false);
        menu.controlPanel.SetActive(true);
        isHide = false;
        gameObject.SetActive(false);
        gameObject.SetActive(true);
        Invoke("FirstEncount", 1f);
    }

    /// <summary>
    /// Runs after a successful escape: clears the chase state in FadeManager and CutScene, resets
    /// the distance, stops the chase music and checks for the first-encounter scene.
    /// </summary>
    public void SuccessEscepe() {
        FadeManager.Instance.isSuccessEscape = false;
        FadeManager.Instance.isChase = false;
        cutScene.isChase = false;
        FadeManager.Instance.player_Enemy_distance = 0;
        SoundManager.Instance.Stop("nightmare", true, 2f);
        FirstEncount();
    }

    /// <summary>
    /// Always clears the chasing flag; the first-encounter cut scene plays only while its flag is
    /// still 0 and the character has not died.
    /// </summary>
    public void FirstEncount() {
        FlagManager.Instance.SetFlag("OwlHeadChasing", 0);
        if (!isDead && FlagManager.Instance.flags["FirstEncount"] == 0) {
            GameObject cutSceneObj = GameObject.Find("CutScene");
            cutSceneObj.GetComponent<CutScene>().SetCutSceneMessage("GENERAL");
            cutSceneObj.GetComponent<CutScene>().SetStart("GENERAL/FirstEncount");
        }
    }

    private bool isDead;
    /// <summary>
    /// A hidden character cannot die. Otherwise control is removed, so Update no longer reads
    /// input, and the menu shows the death screen. An enemy attack also replaces any running
    /// vibration with a single one, but only when the vibration setting is on.
    /// </summary>
    public void Dead(bool isEnemyAttack) {
        if (isHide) return;
        FlagManager.Instance.SetFlag("OwlHeadChasing", 0);
        cutScene.transform.GetChild(0).gameObject.SetActive(false);
        isDead = true;
        menu.hidePanel.SetActive(false);
        isControl = false;
        if (isEnemyAttack) {
            Vibration.Cancel();
            if (SoundManager.Instance.isVibrate) {
                Vibration.Vibrate(1500);
        	}
        }
        menu.Dead(isEnemyAttack);
    }
    private float testTime;
}
