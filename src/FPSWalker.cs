using UnityEngine;
public class FPSWalker : MonoBehaviour
{
    // character speed on the ground
    public float groundSpeed = 7;
    // character speed in the air (set lower for harder controls)
    const float airDrag = 0;
    // force to apply for jump
    public float jumpVelocity = 8;
    // How fast to slow down when on the ground and pressing no movement buttons
    public float groundDrag = 20;
    // counter-acting force when external forces act (Explosions, water streams, walk into walls, etc)
    public float groundDragNoMovement = 50;


    // setup the rigidbody
    void Start()
    {
        // make sure we are set up
        if (rigidbody == null)
            gameObject.AddComponent("Rigidbody");

        // Keeps collisions from tipping the character over.
        rigidbody.freezeRotation = true;
    }

    // Adjusts velocity based on input axes
    // Prevents character from being pushed by players
    void FixedUpdate()
    {
        float hInput = Input.GetAxis("Horizontal");
        float vInput = Input.GetAxis("Vertical");
        // A dead zone of 0.1 on each axis decides whether the heavier no-movement drag applies.
        bool nearlyNoInput = Mathf.Abs(hInput) <= 0.1f && Mathf.Abs(vInput) <= 0.1f;

        // if on the ground allow free movement
        if (grounded)
        {
            if (Input.GetButton("Jump"))
            {
                // add empty vertical velocity so the character doesn't loose any height when jumping off an inclined surface
                Vector3 velocity = rigidbody.velocity;
                velocity.y = jumpVelocity;
                rigidbody.velocity = velocity;
                
                // Drag is zeroed on jump so the set upward velocity is not damped by ground drag.
                rigidbody.drag = 0;
            }
            else
            {
                var accel = new Vector3(hInput * groundSpeed, 0, vInput * groundSpeed);
                // VelocityChange adds hInput*groundSpeed every physics step regardless of mass, in
                // local axes; drag is what caps top speed.
                rigidbody.AddRelativeForce(accel, ForceMode.VelocityChange);

                // set drag depending on the input
                if (!nearlyNoInput)
                    rigidbody.drag = groundDrag;
                else
                    rigidbody.drag = groundDragNoMovement;
            }
        }
        else
        {
            // turn off drag
            rigidbody.drag = 0;
        }

        // assume not grounded
        grounded = false;
    }

    // are we on the ground?
    bool grounded = false;
    /// <summary>
    /// Any contact counts, walls included. The flag is cleared at the end of each FixedUpdate, so
    /// it holds only while contacts keep being reported.
    /// </summary>
    void OnCollisionStay()
    {
        grounded = true;
    }
}
