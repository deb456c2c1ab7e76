// Stand-in for RootMotion.Dynamics' PuppetMaster: the pin weight, the mode and Kill as plain state
// (nothing is simulated or drawn).
namespace RootMotion.Dynamics
{
    public class PuppetMaster : UnityEngine.MonoBehaviour
    {
        public enum Mode { Active, Kinematic }
        public enum State { Alive, Dead }

        public float pinWeight = 1f;
        public Mode mode;
        public State state;

        /// The puppet goes limp.
        public void Kill()
        {
            state = State.Dead;
            pinWeight = 0f;
        }
    }
}
