/*
 * Abstracts starting a coroutine, with the same signature as
 * MonoBehaviour.StartCoroutine(IEnumerator).
 */
using System.Collections;
using UnityEngine;

namespace MiroLor.Blitz
{
    public interface IRoutineRunner
    {
        Coroutine StartCoroutine(IEnumerator routine);
    }
}
