// Stand-in for Unity's UnityEngine.MonoBehaviour: scripts with coroutines and delayed calls by name.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        private readonly List<Routine> routines = new List<Routine>();
        private readonly List<KeyValuePair<string, float>> invokes = new List<KeyValuePair<string, float>>();

        /// <summary>
        /// Runs the routine to its first yield at once; the engine loop resumes it when its wait is over.
        /// </summary>
        public void StartCoroutine(IEnumerator routine)
        {
            // StartCoroutine returns nothing here, while Unity's returns a Coroutine handle that
            // can be passed to StopCoroutine.
            Routine r = new Routine { body = routine };
            routines.Add(r);
            r.Advance(this);
        }

        public void StopAllCoroutines()
        {
            routines.Clear();
        }

        public void Invoke(string methodName, float time)
        {
            invokes.Add(new KeyValuePair<string, float>(methodName, Time.time + time));
        }

        internal void RunDue()
        {
            foreach (KeyValuePair<string, float> call in invokes.ToArray())
            {
                if (call.Value <= Time.time && !gameObject.destroyed)
                {
                    invokes.Remove(call);
                    // A name with no matching method is skipped silently here, where Unity logs an
                    // error.
                    EngineLoop.Send(this, call.Key, null);
                }
            }
            foreach (Routine r in routines.ToArray())
            {
                if (routines.Contains(r) && r.IsDue() && !gameObject.destroyed)
                {
                    r.Advance(this);
                }
            }
        }

        private class Routine
        {
            public IEnumerator body;
            private int resumeFrame;
            private float resumeTime;

            public bool IsDue()
            {
                return EngineLoop.frameCount >= resumeFrame && Time.time >= resumeTime;
            }

            public void Advance(MonoBehaviour owner)
            {
                if (!body.MoveNext())
                {
                    owner.routines.Remove(this);
                    return;
                }
                WaitForSeconds wait = body.Current as WaitForSeconds;
                resumeFrame = EngineLoop.frameCount + 1;
                resumeTime = wait == null ? 0f : Time.time + wait.seconds;
            }
        }
    }
}
