using UnityEngine;
using System.Runtime.CompilerServices;

public class FSMCondition {
    private System.Func<bool> testFunc;

    protected FSMCondition () { }
    public FSMCondition (System.Func<bool> cond) { testFunc = cond; }

    public virtual bool Test () {
        return testFunc();
    }

    /// <summary>
    /// A copy of the same kind; the delegate itself is shared, not duplicated.
    /// </summary>
    public virtual FSMCondition DeepCopy () {
        return (FSMCondition)MemberwiseClone();
    }
}

/// <summary>
/// Returns true at most once per set value and then resets itself.
/// </summary>
public class FSMTriggerCondition : FSMCondition {
    StrongBox<bool> cond;

    public FSMTriggerCondition (StrongBox<bool> condition) {
        // The caller's box is kept, so its later changes are seen and the reset reaches it.
        cond = condition;
    }

    public override bool Test () {            
        bool result = cond.Value;
        cond.Value = false;
        return result;
    }
}
