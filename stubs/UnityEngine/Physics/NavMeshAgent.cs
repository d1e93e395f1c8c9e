// Stand-in for UnityEngine.AI's NavMeshAgent (the engine is not on this machine): no navigation
// mesh; an agent with a path walks straight to its destination at its speed.
namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public bool isStopped;

        public Vector3 destination { get; private set; }
        public bool hasPath { get; private set; }

        public bool SetDestination(Vector3 target)
        {
            destination = target;
            hasPath = true;
            return true;
        }

        public void ResetPath()
        {
            hasPath = false;
        }

        // Once a frame: each enabled, moving agent steps speed * deltaTime toward its destination,
        // facing where it goes; arrival ends the path.
        internal static void StepAll()
        {
            foreach (NavMeshAgent agent in FindObjectsOfType<NavMeshAgent>())
            {
                if (!agent.enabled || agent.isStopped || !agent.hasPath)
                {
                    continue;
                }
                Transform t = agent.transform;
                Vector3 to = agent.destination - t.position;
                float step = agent.speed * Time.deltaTime;
                if (to.magnitude <= step)
                {
                    t.position = agent.destination;
                    agent.hasPath = false;
                    continue;
                }
                if (to.x * to.x + to.z * to.z > 1e-8f)
                {
                    t.LookAt(new Vector3(agent.destination.x, t.position.y, agent.destination.z));
                }
                t.position += to.normalized * step;
            }
        }
    }
}
