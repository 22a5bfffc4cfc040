/*
 * Conditions are MonoBehaviours that report a boolean IsSatisfied and can raise a change event,
 * and ConditionGroup combines a list of them under an All or One rule. Init subscribes the group
 * to each condition's event and calls Initialize, and Dispose undoes both, so the two calls should
 * be paired. The group re-raises any member's change as its own event, and ConditionComponent
 * exposes a group's result on a GameObject.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TORRIREX.Utils
{
    [Serializable]
    public abstract class Condition : MonoBehaviour
    {
        public event Action onConditionSatisfactionChanged;

        public abstract bool IsSatisfied();

        public virtual void Initialize() { }
        public virtual void Dispose() { }

        /// <summary>
        /// Subclasses call this when their result may have changed; the event carries no value, so
        /// listeners must call IsSatisfied again.
        /// </summary>
        public void OnConditionSatisfactionChanged()
        {
            onConditionSatisfactionChanged?.Invoke(); 
        }
    }

    public class ConditionComponent : MonoBehaviour
    {
        public ConditionGroup conditions;

        public bool IsSatisfied()
        {
            return conditions.IsSatisfied();
        }
    }

    [Serializable]
    public class ConditionGroup
    {
        /// <summary>
        /// All needs every condition satisfied; One needs at least one.
        /// </summary>
        public enum SatisfactionLevel { All, One}
        public SatisfactionLevel satisfactionLevel;
        public event Action onConditionSatisfactionChanged;

        public List<Condition> conditions = new List<Condition>();

        public void Init()
        {
            for (int i = conditions.Count - 1; i >= 0; i--)
            {
                conditions[i].onConditionSatisfactionChanged += OnConditionSatisfactionChanged;
                conditions[i].Initialize();

            }
        }
        public void Dispose()
        {
            for (int i = conditions.Count - 1; i >= 0; i--)
            {
                conditions[i].onConditionSatisfactionChanged -= OnConditionSatisfactionChanged;
                conditions[i].Dispose();
            }
        }

        protected void OnConditionSatisfactionChanged()
        {
            onConditionSatisfactionChanged?.Invoke();
        }
        /// <summary>
        /// Walks from the last condition down and returns as soon as the answer is decided.
        /// Example: with results [true, false], All returns false at index 1, while One passes over
        /// index 1 and returns true at index 0.
        /// </summary>
        public virtual bool IsSatisfied()
        {
            for (int i = conditions.Count - 1; i >= 0; i--)
            {
                if (conditions[i].IsSatisfied())
                {
                    if (satisfactionLevel == SatisfactionLevel.One)
                        return true;
                }
                else
                {
                    if (satisfactionLevel == SatisfactionLevel.All)
                        return false;
                }
            }

            // Reached only when no early return fired, so an empty list gives true for All and
            // false for One.
            return satisfactionLevel == SatisfactionLevel.All;
        }

    }



    public class GOCondition : Condition
    {
        public GameObject data;
        public override bool IsSatisfied()
        {
            return data.name.StartsWith("hey");
        }
    }


    public class StartCondition : Condition
    {
        public string data;
        public override bool IsSatisfied()
        {
            return data.StartsWith("hey");
        }
    }

}
