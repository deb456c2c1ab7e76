// Stand-in for UnityEngine.AI's NavMeshAgent on flat ground: no path finding, it moves its transform
// straight toward the destination at its speed and stops within stoppingDistance.
namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public float stoppingDistance;
        public bool isStopped;
        Vector3? destination;

        public bool SetDestination(Vector3 target)
        {
            destination = target;
            return true;
        }

        void Update()
        {
            if (isStopped || destination == null)
                return;
            float left = Vector3.Distance(transform.position, destination.Value) - stoppingDistance;
            if (left > 0)
                transform.position = Vector3.MoveTowards(transform.position, destination.Value, Mathf.Min(left, speed * Time.deltaTime));
        }
    }
}
