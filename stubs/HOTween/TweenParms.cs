/*
 * Stands in for HOTween's TweenParms: what a tween animates (property or field names of the target
 * and their end values), its ease, and what it calls when it completes.
 */
using System.Collections.Generic;
using Holoville.HOTween.Core;
using UnityEngine;

namespace Holoville.HOTween
{
    public class TweenParms
    {
        internal readonly List<KeyValuePair<string, object>> props = new List<KeyValuePair<string, object>>();
        internal EaseType easeType;
        internal TweenDelegate.TweenCallback onComplete;

        public TweenParms Prop(string propName, object endValue)
        {
            props.Add(new KeyValuePair<string, object>(propName, endValue));
            return this;
        }

        public TweenParms Ease(EaseType easeType)
        {
            this.easeType = easeType;
            return this;
        }

        /// <summary>
        /// On completion sends methodName with value to target, as GameObject.SendMessage does.
        /// </summary>
        public TweenParms OnComplete(GameObject target, string methodName, object value)
        {
            onComplete = () => target.SendMessage(methodName, value);
            return this;
        }
    }
}
