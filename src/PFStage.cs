using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One step of a stage: a coroutine that ends by running out (Success), by yielding Success or
/// Failure, or by throwing (Failure).
/// </summary>
public delegate IEnumerator ProcedureAction();

[System.Flags]
public enum FsmProcState
{
    None = 0,
    Running = 1,
    Success = 2,
    Failure = 4
}

/// <summary>
/// A stage of the game, run by PFG in order. A stage drives its procedures as a small state
/// machine: when one ends, the first rule registered for it whose states hold the end state
/// starts the next; with no such rule the machine goes idle.
/// </summary>
public abstract class PFStage : MonoBehaviour
{

    struct TransitionRule
    {
        public ProcedureAction from, to;
        public FsmProcState states;
    }

    // Filled from constructors, so it must not touch the engine.
    [System.NonSerialized]
    List<TransitionRule> rules = new List<TransitionRule>();

    // Bumped by every stop, so a runner that is left behind ends at its next step.
    int generation;
    Coroutine runner;

    public abstract string StageName { get; }
    public abstract object FinalData { get; }
    public abstract void SetData(object data);
    public abstract void Initiate();
    public abstract void Skip();

    protected ProcedureAction DefaultProcedure { get; set; }

    protected void AddTransitionRule(ProcedureAction from, ProcedureAction to, FsmProcState eStates = FsmProcState.Success | FsmProcState.Failure)
    {
        rules.Add(new TransitionRule { from = from, to = to, states = eStates });
    }

    protected void StartStateMachine()
    {
        if (DefaultProcedure == null)
        {
            Debug.LogError(StageName + ": no DefaultProcedure to start");
            return;
        }
        GoTo(DefaultProcedure);
    }

    protected void StopStateMachine()
    {
        generation++;
        if (runner != null)
        {
            StopCoroutine(runner);
            runner = null;
        }
    }

    /// <summary>
    /// Leaves the running procedure without firing its rules and starts target in its place.
    /// </summary>
    protected void GoTo(ProcedureAction target)
    {
        StopStateMachine();
        runner = StartCoroutine(Run(target, generation));
    }

    /// <summary>
    /// Asks PFG to end the current stage and start the next one.
    /// </summary>
    public void NextStage()
    {
        PFG.Ins.NextStage();
    }

    public virtual void OnNextStage()
    {
        StopStateMachine();
    }

    // Nested enumerators are stepped here rather than handed to the engine, so a stop ends the
    // whole tree and a state yielded at any depth reaches the machine.
    IEnumerator Run(ProcedureAction procedure, int gen)
    {
        while (procedure != null)
        {
            var stack = new Stack<IEnumerator>();
            stack.Push(procedure());
            FsmProcState end = FsmProcState.Success;
            while (stack.Count > 0)
            {
                bool moved;
                try
                {
                    moved = stack.Peek().MoveNext();
                }
                catch (System.Exception e)
                {
                    Debug.LogException(e);
                    end = FsmProcState.Failure;
                    break;
                }
                if (gen != generation)
                {
                    Dispose(stack);
                    yield break;
                }
                if (!moved)
                {
                    stack.Pop();
                    continue;
                }
                object current = stack.Peek().Current;
                if (current is IEnumerator nested)
                {
                    stack.Push(nested);
                }
                else if (current is FsmProcState state)
                {
                    if ((state & (FsmProcState.Success | FsmProcState.Failure)) != 0)
                    {
                        end = state;
                        break;
                    }
                    yield return null;
                }
                else
                {
                    yield return current;
                }
            }
            Dispose(stack);
            ProcedureAction from = procedure;
            procedure = null;
            foreach (var rule in rules)
            {
                if (rule.from.Equals(from) && (rule.states & end) != 0)
                {
                    procedure = rule.to;
                    break;
                }
            }
        }
        runner = null;
    }

    static void Dispose(Stack<IEnumerator> stack)
    {
        while (stack.Count > 0)
        {
            (stack.Pop() as System.IDisposable)?.Dispose();
        }
    }
}
