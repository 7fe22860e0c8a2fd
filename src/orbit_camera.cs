/*
 * Drives an orbiting camera rig. The rig eases toward a target point, its Euler angles set the
 * orbit, and the child "camera" sits at a local offset whose z is the zoom distance. When locked,
 * the point follows the Player-tagged object; when unlocked, keys and middle-mouse drags move it.
 * Mouse, gamepad and touch input add to angle and distance, which are clamped every frame before
 * being applied.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class orbit_camera : MonoBehaviour {

    public Transform target;
    public Vector3 target_point;
    public float move_speed;
    public float speed = 20;
    public bool locked = true;
    

    public float min_dist = 3;
    public float max_dist = 20;
    public float max_angle = 80;
    public float min_angle = -40;
    public float speed_rot = 10;
    public float zoom_speed = 3;
    private Transform cam;

    private float cursor_value;

    public Vector3 dist;
    public Vector3 angle;
    private Vector3 saved_editor_pos;
    public bool can = true;
    private int fingers_num; // number of fingers
    private Vector3 pos_in_world;
    private Vector3 old_mouse_pos;
    private Vector3 delta_pos;
    public Texture2D norm_cursor;
    public Texture2D hand_cursor;
    public float scrool_speed = 0.1f;
    private bool in_game;
    private joystic_manager jm;
    private Vector3 game_pad_input_vector;
    private RectTransform cam_area;
    private bool pause;
    

    // Use this for initialization
    void Awake () {
        // Awake needs objects tagged cam_area, with a RectTransform, and Player, plus a child
        // named camera; touch rotation only counts inside cam_area.
        cam_area = GameObject.FindGameObjectWithTag("cam_area").GetComponent<RectTransform>();
        jm = FindObjectOfType<joystic_manager>();
        target = GameObject.FindGameObjectWithTag("Player").transform;
        target_point = target.position;
        cam = transform.Find("camera");
     
        dist.z = 7.64f;
    }

   public void ResetCamera(){
        target = GameObject.FindGameObjectWithTag("Player").transform;
        target_point = target.position;
    }

    public void SetNewTargetPoint(Vector3 point){
        target_point = point;
    
    }

    void LockCam(bool b){
        locked = b;
    }

    /// <summary>
    /// Entering the game stores the rig position, retargets the Player and locks on; leaving
    /// unlocks and sends the target point back to that stored position, which the rig then eases
    /// to.
    /// </summary>
    public void StartGame(bool s){
        in_game = s;
        if (s){
            saved_editor_pos = transform.position;
            ResetCamera();
            locked = true;
        }
        else{
            locked = false;
            SetNewTargetPoint(saved_editor_pos);
        }
    }

    public void SetPause(bool p){
        pause = p;
    }
	
	// Update is called once per frame
	void Update () {
        if (target != null)
        {
            if (locked)
            {
                // While locked the point tracks the target every frame, and keyboard and
                // middle-mouse panning are ignored.
                target_point = target.position;
            }
            else
            {
                if (Input.GetKey("down") || Input.GetKey(KeyCode.S))
                {
                    target_point += transform.forward * move_speed * Time.unscaledDeltaTime;
                }
                if (Input.GetKey("up") || Input.GetKey(KeyCode.W))
                {
                    target_point -= transform.forward * move_speed * Time.unscaledDeltaTime;
                }
                if (Input.GetKey("left") || Input.GetKey(KeyCode.A))
                {
                    target_point += transform.right * move_speed * Time.unscaledDeltaTime;
                }
                if (Input.GetKey("right") || Input.GetKey(KeyCode.D))
                {
                    target_point -= transform.right * move_speed * Time.unscaledDeltaTime;
                }

                // ===  Move  ===
                pos_in_world = Input.mousePosition;
                if (Input.GetMouseButtonDown(2))
                {
                    old_mouse_pos = pos_in_world;
                }
                if (Input.GetMouseButton(2))
                {
                    // The pan step is the mouse movement since the last frame multiplied by the
                    // unscaled frame time.
                    delta_pos = (pos_in_world - old_mouse_pos) * Time.unscaledDeltaTime;
                    old_mouse_pos = pos_in_world;
                }
                if (Input.GetMouseButtonUp(2))
                {
                    delta_pos = Vector2.zero;
                }
            }

            // Maps the screen-space step onto the rig's right and up axes, negating y so the point
            // moves down when the mouse moves up.
            delta_pos = transform.right * delta_pos.x + transform.up * -delta_pos.y;

            target_point += delta_pos;

            // Covers a fraction speed*deltaTime of the remaining gap each frame: with speed 20 at
            // 60 fps that is about a third. Lerp clamps the fraction at 1, so slow frames snap
            // onto the point.
            transform.position = Vector3.Lerp(transform.position, target_point, speed * Time.deltaTime);
            
            if (can && !EventSystem.current.IsPointerOverGameObject())
            {
                TouchInput();
            }
          
            // Pausing blocks mouse and gamepad input but not touch.
            if (!pause){
                MouseInput();
                GamePadInput();
            }
            // Pitch clamp: with the defaults, 95 becomes 80 and -50 becomes -40; yaw is unbounded.
            if (angle.x > max_angle) { angle.x = max_angle; }
            if (angle.x < min_angle) { angle.x = min_angle; }
          
            transform.eulerAngles = angle;
            if (dist.z > max_dist) { dist.z = max_dist; }
            if (dist.z < min_dist) { dist.z = min_dist; }
            cam.localPosition = dist;
        }
        else
        {
            // find target
            FindNewTarget();
        }
    }

    void MouseInput(){
        // Outside the game the mouse rotates only while the right button is held; in game any
        // mouse movement rotates.
        if (Input.GetMouseButton(1) && !in_game)
        {
            angle.x += Input.GetAxis("Mouse Y") *  speed_rot;
            angle.y += Input.GetAxis("Mouse X") * speed_rot;
        }
        if (in_game)
        {
            angle.x += Input.GetAxis("Mouse Y") * speed_rot;
            angle.y += Input.GetAxis("Mouse X") * speed_rot;
        }
        
        // Scrolling up lowers dist.z, moving the camera closer by one unit per unit of scroll
        // delta.
        dist.z -= Input.mouseScrollDelta.y;
                                       
    }

    void GamePadInput(){
        game_pad_input_vector = jm.GetAxis(jm.cam_input);
        angle.x += game_pad_input_vector.y * speed_rot;
        angle.y += game_pad_input_vector.x * speed_rot;

        if (jm.GetButton(jm.zoom_in)) { dist.z -= zoom_speed * Time.deltaTime; }
        if (jm.GetButton(jm.zoom_out)) { dist.z += zoom_speed * Time.deltaTime; }
    }

    void TouchInput(){
       
        if (Input.touchCount > 0)
        {
            for (int i = 0; i < Input.touchCount; i++)
            {
                if (RectTransformUtility.RectangleContainsScreenPoint
                    (cam_area, Input.GetTouch(i).position))
                {
                    // Touch deltas are multiplied by frame time as well as speed_rot, unlike mouse
                    // and gamepad rotation.
                    angle.x += Input.GetTouch(i).deltaPosition.y * speed_rot * Time.deltaTime;
                    angle.y += Input.GetTouch(i).deltaPosition.x * speed_rot * Time.deltaTime;
                }
            }
        }
       
    }

    void FindNewTarget(){
        target = GameObject.FindGameObjectWithTag("Player").transform;

    }
}
