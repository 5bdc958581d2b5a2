// Stand-in for iTween (the tweening library), ValueTo only. Over "time" seconds of frame time
// (stepped by PlayerLoop.RunFrame) it interpolates "from" to "to" in a straight line and sends each
// value to the "onupdate" method of the components on "onupdatetarget", then calls "oncomplete"
// on "oncompletetarget" (both targets default to the tweened object). Methods are found by name
// on every component, as Unity's SendMessage does; the value is converted to the parameter type.
// A tween whose object is destroyed stops without completing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static class iTween
{
    private class Tween
    {
        public GameObject Target;
        public float From;
        public float To;
        public float Duration;
        public float Elapsed;
        public GameObject UpdateTarget;
        public string OnUpdate;
        public GameObject CompleteTarget;
        public string OnComplete;
    }

    private static readonly List<Tween> m_tweens = new List<Tween>();

    /// <summary>Pairs of key and value into a Hashtable.</summary>
    public static Hashtable Hash(params object[] args)
    {
        var table = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            table[args[i]] = args[i + 1];
        }
        return table;
    }

    public static void ValueTo(GameObject target, Hashtable args)
    {
        var tween = new Tween
        {
            Target = target,
            From = Convert.ToSingle(args["from"]),
            To = Convert.ToSingle(args["to"]),
            Duration = args.ContainsKey("time") ? Convert.ToSingle(args["time"]) : 1f,
            UpdateTarget = (args["onupdatetarget"] as GameObject) ?? target,
            OnUpdate = args["onupdate"] as string,
            CompleteTarget = (args["oncompletetarget"] as GameObject) ?? target,
            OnComplete = args["oncomplete"] as string
        };
        lock (m_tweens)
        {
            m_tweens.Add(tween);
        }
    }

    internal static void Step(float deltaTime)
    {
        Tween[] running;
        lock (m_tweens)
        {
            running = m_tweens.ToArray();
        }
        foreach (Tween tween in running)
        {
            if (!tween.Target)
            {
                Remove(tween);
                continue;
            }
            tween.Elapsed += deltaTime;
            float t = tween.Duration <= 0f ? 1f : Mathf.Clamp01(tween.Elapsed / tween.Duration);
            if (tween.OnUpdate != null)
            {
                Send(tween.UpdateTarget, tween.OnUpdate, tween.From + (tween.To - tween.From) * t);
            }
            if (t >= 1f)
            {
                Remove(tween);
                if (tween.OnComplete != null)
                {
                    Send(tween.CompleteTarget, tween.OnComplete, null);
                }
            }
        }
    }

    private static void Remove(Tween tween)
    {
        lock (m_tweens)
        {
            m_tweens.Remove(tween);
        }
    }

    private static void Send(GameObject target, string methodName, float? value)
    {
        if (!target)
        {
            return;
        }
        foreach (MonoBehaviour behaviour in target.GetComponents<MonoBehaviour>())
        {
            MethodInfo method = PlayerLoop.FindMethod(behaviour.GetType(), methodName, value.HasValue ? 1 : 0);
            if (method == null)
            {
                continue;
            }
            try
            {
                object[] arguments = value.HasValue ? new[] { ToParameter(value.Value, method.GetParameters()[0].ParameterType) } : null;
                method.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, arguments, null);
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
            }
        }
    }

    private static object ToParameter(float value, Type parameterType)
    {
        if (parameterType == typeof(int))
        {
            return (int)value;
        }
        if (parameterType == typeof(float) || parameterType == typeof(object))
        {
            return value;
        }
        return Convert.ChangeType(value, parameterType);
    }
}
