using System.Collections;
using UnityEngine;

public class Timer
{
    /// <summary>
    /// An action waiting for its delay to pass.
    /// </summary>
    public class Task
    {
        readonly float delay;
        readonly System.Action action;

        public Task(float delay, System.Action action)
        {
            this.delay = delay;
            this.action = action;
        }

        public IEnumerator Run()
        {
            yield return new WaitForSeconds(delay);
            action();
        }
    }

    /// <summary>
    /// Runs the action after the delay in a coroutine of the behaviour, so it is dropped if the
    /// behaviour's object goes away first.
    /// </summary>
    public static Task Schedule(MonoBehaviour behaviour, float delay, System.Action action)
    {
        Task task = new Task(delay, action);
        behaviour.StartCoroutine(task.Run());
        return task;
    }
}
