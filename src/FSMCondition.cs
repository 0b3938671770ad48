using UnityEngine;

public class FSMCondition {
    private System.Func<bool> testFunc;

    protected FSMCondition () { }
    public FSMCondition (System.Func<bool> cond) { testFunc = cond; }

    public virtual bool Test () {
        return testFunc();
    }

    /// <summary>
    /// The delegate itself is shared, not duplicated.
    /// </summary>
    public virtual FSMCondition DeepCopy () {
        return new FSMCondition(this.testFunc);
    }
}

/// <summary>
/// Returns true at most once per set value and then resets itself.
/// </summary>
public class FSMTriggerCondition : FSMCondition {
    bool cond;

    public FSMTriggerCondition (ref bool condition) {
        // The ref value is copied once; later changes to the caller's variable are not seen.
        cond = condition;
    }

    public override bool Test () {            
        bool result = cond;
        cond = false;
        return result;
    }
}
