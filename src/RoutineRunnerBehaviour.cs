/*
 * Empty MonoBehaviour that RoutineRunner attaches to host its coroutines.
 */
using UnityEngine;

namespace MiroLor.Blitz
{
    public class RoutineRunnerBehaviour : MonoBehaviour
    {
    }
}
