/*
 * Stands in for HOTween's Tweener: moves fields or properties of one target (float, Vector3 or
 * Color, found by name through reflection) from the values they hold when the tween first runs to
 * the end values given, over its duration, along its ease curve.
 */
using System;
using System.Reflection;
using UnityEngine;

namespace Holoville.HOTween
{
    public class Tweener : TweenComponent
    {
        private readonly object target;
        private readonly float duration;
        private readonly EaseType easeType;
        private readonly MemberInfo[] members;
        private readonly object[] endValues;
        private object[] startValues;

        internal Tweener(object target, float duration, TweenParms parms)
        {
            this.target = target;
            this.duration = duration;
            easeType = parms.easeType;
            onComplete = parms.onComplete;
            members = new MemberInfo[parms.props.Count];
            endValues = new object[parms.props.Count];
            for (int i = 0; i < members.Length; i++)
            {
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
                string name = parms.props[i].Key;
                members[i] = (MemberInfo)target.GetType().GetProperty(name, flags) ?? target.GetType().GetField(name, flags);
                if (members[i] == null)
                    Debug.LogWarning("HOTween: " + target.GetType().Name + " has no property or field " + name);
                endValues[i] = parms.props[i].Value;
            }
        }

        internal override float Duration { get { return duration; } }

        internal override void Step(float deltaTime)
        {
            // A target destroyed in the engine ends its tween.
            if (target is UnityEngine.Object && (UnityEngine.Object)target == null)
                Kill();
            else
                base.Step(deltaTime);
        }

        internal override void Apply(float time)
        {
            if (startValues == null)
            {
                startValues = new object[members.Length];
                for (int i = 0; i < members.Length; i++)
                    if (members[i] != null)
                        startValues[i] = GetValue(members[i]);
            }
            float t = Ease(easeType, duration > 0f ? time / duration : 1f);
            for (int i = 0; i < members.Length; i++)
                if (members[i] != null)
                    SetValue(members[i], Lerp(startValues[i], endValues[i], t));
        }

        internal override void RewindValues()
        {
            if (startValues == null)
                return;
            for (int i = 0; i < members.Length; i++)
                if (members[i] != null)
                    SetValue(members[i], startValues[i]);
        }

        private object GetValue(MemberInfo member)
        {
            PropertyInfo property = member as PropertyInfo;
            return property != null ? property.GetValue(target) : ((FieldInfo)member).GetValue(target);
        }

        private void SetValue(MemberInfo member, object value)
        {
            PropertyInfo property = member as PropertyInfo;
            if (property != null)
                property.SetValue(target, value);
            else
                ((FieldInfo)member).SetValue(target, value);
        }

        private static float Ease(EaseType easeType, float t)
        {
            switch (easeType)
            {
                case EaseType.EaseInSine: return 1f - (float)Math.Cos(t * Math.PI / 2);
                case EaseType.EaseOutSine: return (float)Math.Sin(t * Math.PI / 2);
                case EaseType.EaseInOutSine: return (1f - (float)Math.Cos(t * Math.PI)) / 2f;
                case EaseType.EaseInCubic: return t * t * t;
                default: return t;
            }
        }

        private static object Lerp(object from, object to, float t)
        {
            if (from is Vector3)
            {
                Vector3 a = (Vector3)from, b = (Vector3)to;
                return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
            }
            if (from is Color)
            {
                Color a = (Color)from, b = (Color)to;
                return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
            }
            float start = Convert.ToSingle(from), end = Convert.ToSingle(to);
            return start + (end - start) * t;
        }
    }
}
