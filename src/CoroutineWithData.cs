/*
 * Runs an enumerator as a coroutine on the owner, storing each yielded value in result, so callers
 * can yield on coroutine and then read the last value.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CoroutineWithData
{
    public UnityEngine.Coroutine coroutine { get; private set; }
    public object result;
    private IEnumerator target;

    public CoroutineWithData(MonoBehaviour owner, IEnumerator target)
    {
        this.target = target;
        this.coroutine = owner.StartCoroutine(Run());
    }

    private IEnumerator Run()
    {
        // Each step copies Current into result before yielding it, so result always holds the
        // latest value and stays null if the enumerator yields nothing.
        while (target.MoveNext())
        {
            result = target.Current;
            yield return result;
        }
    }
}
