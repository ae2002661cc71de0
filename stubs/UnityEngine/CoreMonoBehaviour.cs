// Stand-in for the Unity engine's MonoBehaviour and its yield instructions (no Unity here): coroutines, Invoke by name; the frame loop lives in UnityStub.Engine.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityStub;

namespace UnityEngine
{
    /// <summary>
    /// Coroutines are driven by the Engine through Coroutine.Advance. Advance steps the top of an
    /// iterator stack to its next yield and records the wait, which Ready checks each frame.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;
        // OnEnable has run and OnDisable has not yet: the script is live in the scene.
        internal bool live;

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine, null);

        public Coroutine StartCoroutine(string methodName)
        {
            System.Reflection.MethodInfo m = Engine.FindMethod(GetType(), methodName, 0);
            if (m is null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
            {
                Engine.Report("Coroutine '" + methodName + "' couldn't be started: no such method on " + GetType().Name);
                return null;
            }
            return Engine.StartCoroutine(this, (IEnumerator)m.Invoke(this, null), methodName);
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine is not null && routine.owner == this) routine.Stop();
        }

        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine c in Engine.coroutines.ToArray())
                if (c.owner == this && c.methodName == methodName) c.Stop();
        }

        public void StopAllCoroutines() => Engine.StopCoroutines(this);

        public void Invoke(string methodName, float time) => Engine.AddInvoke(this, methodName, time, -1f);

        public void InvokeRepeating(string methodName, float time, float repeatRate) => Engine.AddInvoke(this, methodName, time, repeatRate);

        public void CancelInvoke() => Engine.CancelInvokes(this, null);

        public void CancelInvoke(string methodName) => Engine.CancelInvokes(this, methodName);
    }

    public sealed class Coroutine
    {
        internal readonly MonoBehaviour owner;
        internal readonly string methodName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        internal int resumeFrame;
        internal float resumeTime = -1f;
        internal float resumeRealtime = -1f;
        internal Coroutine waitFor;
        internal AsyncOperation waitOperation;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            this.owner = owner;
            this.methodName = methodName;
            stack.Push(routine);
        }

        internal void Stop()
        {
            done = true;
            stack.Clear();
        }

        internal bool Ready
        {
            get
            {
                if (waitFor is not null && !waitFor.done) return false;
                if (waitOperation is not null && !waitOperation.isDone) return false;
                if (resumeTime >= 0f && Time.time < resumeTime) return false;
                if (resumeRealtime >= 0f && Time.realtimeSinceStartup < resumeRealtime) return false;
                return Time.frameCount >= resumeFrame;
            }
        }

        // Runs the routine up to its next yield and records what it waits for.
        internal void Advance()
        {
            waitFor = null;
            waitOperation = null;
            resumeTime = -1f;
            resumeRealtime = -1f;
            while (stack.Count > 0)
            {
                IEnumerator top = stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Engine.Report(e, "coroutine on " + owner.GetType().Name);
                    Stop();
                    return;
                }
                if (done) return;
                if (!more)
                {
                    stack.Pop();
                    continue;
                }
                object current = top.Current;
                resumeFrame = Time.frameCount + 1;
                switch (current)
                {
                    case WaitForSeconds w:
                        resumeTime = Time.time + w.seconds;
                        return;
                    case WaitForSecondsRealtime w:
                        // Here realtimeSinceStartup grows only with the frame step, not with the
                        // wall clock as in Unity, so this wait is measured in simulated time.
                        resumeRealtime = Time.realtimeSinceStartup + w.time;
                        return;
                    case Coroutine c:
                        waitFor = c;
                        resumeFrame = 0;
                        return;
                    case AsyncOperation op:
                        waitOperation = op;
                        return;
                    case IEnumerator nested:
                        stack.Push(nested);
                        continue;
                    default:
                        return;
                }
            }
            done = true;
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public sealed class WaitForSecondsRealtime
    {
        internal readonly float time;

        public WaitForSecondsRealtime(float time) => this.time = time;
    }

    public class AsyncOperation
    {
        /// <summary>
        /// Every operation starts already done, so a yield on one resumes the next frame, whereas
        /// Unity's completes only when its work ends.
        /// </summary>
        internal bool done = true;

        internal AsyncOperation() { }

        public bool isDone => done;
    }
}
