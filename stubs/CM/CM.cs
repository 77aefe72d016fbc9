/*
 * Small working replacement for the CM coroutine manager, written from its callers (Serializable,
 * GameState): CM.Start runs a routine a step a frame on a hidden runner object and returns its
 * CoroutineBase; PauseAllCoroutines and ResumeAllCoroutines hold and release every running routine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CoroutineBase
{
    readonly IEnumerator steps;
    bool running = true;
    internal bool Paused;

    internal CoroutineBase(IEnumerable routine)
    {
        steps = routine.GetEnumerator();
    }

    public bool isRunning()
    {
        return running;
    }

    public void Destroy()
    {
        running = false;
    }

    /// <summary>Takes a step of the routine each frame that it is neither paused nor destroyed.</summary>
    internal IEnumerator Run()
    {
        while (running)
        {
            if (!Paused && !steps.MoveNext()) running = false;
            else yield return null;
        }
    }
}

public static class CM
{
    static readonly List<CoroutineBase> routines = new List<CoroutineBase>();
    static Runner runner;

    class Runner : MonoBehaviour
    {
    }

    public static CoroutineBase Start(IEnumerable routine)
    {
        if (runner == null)
        {
            GameObject go = new GameObject("CM");
            go.hideFlags = HideFlags.HideAndDontSave;
            runner = go.AddComponent<Runner>();
            routines.Clear();
        }
        routines.RemoveAll(running => !running.isRunning());

        CoroutineBase coroutine = new CoroutineBase(routine);
        routines.Add(coroutine);
        runner.StartCoroutine(coroutine.Run());
        return coroutine;
    }

    public static void PauseAllCoroutines()
    {
        routines.ForEach(coroutine => coroutine.Paused = true);
    }

    public static void ResumeAllCoroutines()
    {
        routines.ForEach(coroutine => coroutine.Paused = false);
    }
}
