using UnityEngine;
using UnityEngine.PostProcessing;

// This is a wheel controller. This object is placed on the wheel that component will simulate the wheel
// behavior. As no drivetrain is used in this example, this script also moves the object forward.
public class ExampleWheelController : MonoBehaviour
{
    static class Uniforms
    {
        internal static readonly int _MotionAmount = Shader.PropertyToID("_MotionAmount");
    }

    public float acceleration = 0f;
    public Renderer motionVectorRenderer;
    private Rigidbody m_Rigidbody;

    void Start () 
    {
        m_Rigidbody = GetComponent<Rigidbody>();
        // Raised so the wheel can spin past 25 rad/s, the speed at which the shader value reaches
        // its clamp.
        m_Rigidbody.maxAngularVelocity = 100f;
    }

    void Update () 
    {
        if (Input.GetKey(KeyCode.UpArrow))
        {
            // VelocityChange ignores mass. Each frame the key is held adds the full acceleration,
            // so spin-up depends on frame rate.
            m_Rigidbody.AddRelativeTorque(new Vector3(-1f*acceleration, 0f, 0f), ForceMode.VelocityChange);
        }
        else if (Input.GetKey(KeyCode.DownArrow))
        {
            m_Rigidbody.AddRelativeTorque(new Vector3(1f*acceleration, 0f, 0f), ForceMode.VelocityChange);
        }

        // Wheel motion logic - Do this only because no motorized bogies are used in this example.
        float motionMagnitude = -m_Rigidbody.angularVelocity.x/100f;

        // Example: an x angular velocity of -20 gives 0.2. Beyond ±25 rad/s the value stays at
        // ±0.25.
        if (motionVectorRenderer)
        {
            // Push data to the shader
            motionVectorRenderer.material.SetFloat(Uniforms._MotionAmount, Mathf.Clamp(motionMagnitude, -0.25f, 0.25f));
        }
    }
}
