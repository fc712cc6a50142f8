// Stand-in for the A* Pathfinding Project's AIPath: a behaviour that can be switched off; no path is found.
using UnityEngine;

namespace Pathfinding
{
    public class AIPath : MonoBehaviour
    {
    }
}
