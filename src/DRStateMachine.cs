/*
 * Implements the state pattern. DRState holds an id and a name and exposes Enter, Update and Exit
 * hooks that do nothing until a subclass overrides them; each hook receives the owner.
 * DRStateMachine keeps a global state and a current state for one owner. Assigning either runs
 * Exit on the old state and then Enter on the new one, and Update calls the global state's Update
 * before the current state's.
 */
using UnityEngine;

/// <summary>
/// ステートパターンで使用できるステートクラス
/// </summary>
public class DRState<T>
{
    private int id;

    private string name;

    public DRState(int id, string name)
    {
        this.id = id;
        this.name = name;
    }

    public virtual void Enter(T owner)
    {
    }

    public virtual void Update(T owner)
    {
    }

    public virtual void Exit(T owner)
    {
    }

    public string Name
    {
        get { return this.name; }
    }

    public int ID
    {
        get { return this.id; }
    }
}

/// <summary>
/// ステートパターンで使用できるステートマシーンクラス
/// </summary>
public class DRStateMachine<T>
{
    /// <summary>
    /// グローバルステート
    /// </summary>
    protected DRState<T> stateGlobal = null;

    /// <summary>
    /// 現在のステート
    /// </summary>
    protected DRState<T> stateCurrent = null;

    /// <summary>
    /// ステートを使用する対象
    /// </summary>
    protected T owner = default(T);

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="owner"></param>
    public DRStateMachine(T owner)
    {
        // This owner is passed to every hook of both states.
        this.owner = owner;
    }

    /// <summary>
    /// グローバルステートプロパティ
    /// </summary>
    public DRState<T> StateGlobal
    {
        get { return this.stateGlobal;}
        set
        {
            // Exit runs before the field changes, so during Exit StateGlobal still returns the old
            // state. Assigning the same state again runs its Exit and then its Enter, and
            // assigning null exits without entering anything.
            if (null != this.stateGlobal)
                this.stateGlobal.Exit(this.owner);

            this.stateGlobal = value;

            if (null != this.stateGlobal)
                this.stateGlobal.Enter(this.owner);
        }
    }

    /// <summary>
    /// 現在のステートプロパティ
    /// </summary>
    public DRState<T> StateCurrent
    {
        get { return this.stateCurrent; }
        set { this.ChangeState(value);}
    }

    /// <summary>
    /// 更新
    /// </summary>
    public virtual void Update()
    {
        if (null != this.stateGlobal)
            this.stateGlobal.Update(this.owner);
        if (null != this.stateCurrent)
            this.stateCurrent.Update(this.owner);
    }

    /// <summary>
    /// ステートを変更する
    /// </summary>
    /// <param name="newState"></param>
    public void ChangeState(DRState<T> newState)
    {
        // Follows the same order as StateGlobal: ChangeState(null) exits the current state and
        // leaves none, and re-assigning the current state exits and re-enters it.
        if (null != this.stateCurrent)
            this.stateCurrent.Exit(this.owner);

        this.stateCurrent = newState;

        if (null != this.stateCurrent)
            this.stateCurrent.Enter(this.owner);
    }
}
