/*
 * Wraps a delegate as a behavior tree precondition, in four classes that differ only in the label
 * written to the debugger record. Evaluate calls the delegate with the context and returns its
 * result unchanged. When the debugger is enabled, a true result with a non-empty name appends one
 * line to the frame record.
 */
using UnityEngine;


/**
 * @brief 第三人称Precondition事件
 */
public class BaseTFPrecondition : BehaviorTree.Precondition
{
	public BaseTFPrecondition(System.Func<object, bool> func, string name)
	{
		m_evaluator = func;
		// Null names become empty, which also turns off the debug line for this precondition.
		m_name = name ?? string.Empty;
	}

	public override bool Evaluate(object context)
	{
		if (null != m_evaluator)
		{
			bool resValue = m_evaluator(context);
			if (BehaviorTree.BTDebugger.enabled)
			{
				// False results are not recorded, so the frame record lists only preconditions
				// that passed.
				if (resValue && !string.IsNullOrEmpty(m_name))
				{
					BehaviorTree.BTDebugger.frameRecord.AppendFormat("TFPrecondition ok: {0}\n", m_name);
				}
			}
			return resValue;
		}
		// Without a delegate the precondition passes.
		return true;
	}

	private System.Func<object, bool> m_evaluator;
	private string m_name = string.Empty;
}

/**
 * @brief 角色Precondition事件
 */
public class PlayerFPrecondition : BehaviorTree.Precondition
{
	public PlayerFPrecondition(System.Func<object, bool> func, string name)
	{
		m_evaluator = func;
		m_name = name ?? string.Empty;
	}

	public override bool Evaluate(object context)
	{
		if (null != m_evaluator)
		{
			bool resValue = m_evaluator(context);
			if (BehaviorTree.BTDebugger.enabled)
			{
				if (resValue && !string.IsNullOrEmpty(m_name))
				{
					// Uses the same "FPrecondition ok" label as the tarot and pet variants; only
					// the third-person class writes "TFPrecondition ok".
					BehaviorTree.BTDebugger.frameRecord.AppendFormat("FPrecondition ok: {0}\n", m_name);
				}
			}
			return resValue;
		}
		return true;
	}

	private System.Func<object, bool> m_evaluator;
	private string m_name = string.Empty;
}

/**
 * @brief 罗盘Precondition事件
 */
public class TarotFPrecondition : BehaviorTree.Precondition
{
	public TarotFPrecondition(System.Func<object, bool> func, string name)
	{
		m_evaluator = func;
		m_name = name ?? string.Empty;
	}

	public override bool Evaluate(object context)
	{
		if (null != m_evaluator)
		{
			bool resValue = m_evaluator(context);
			if (BehaviorTree.BTDebugger.enabled)
			{
				if (resValue && !string.IsNullOrEmpty(m_name))
				{
					BehaviorTree.BTDebugger.frameRecord.AppendFormat("FPrecondition ok: {0}\n", m_name);
				}
			}
			return resValue;
		}
		return true;
	}

	private System.Func<object, bool> m_evaluator;
	private string m_name = string.Empty;
}

/**
 * @brief 宠物Precondition事件
 */
public class PetFPrecondition : BehaviorTree.Precondition
{
	public PetFPrecondition(System.Func<object, bool> func, string name)
	{
		m_evaluator = func;
		m_name = name ?? string.Empty;
	}

	public override bool Evaluate(object context)
	{
		if (null != m_evaluator)
		{
			// The delegate runs on every call; only the logging depends on the debugger flag.
			bool resValue = m_evaluator(context);
			if (BehaviorTree.BTDebugger.enabled)
			{
				if (resValue && !string.IsNullOrEmpty(m_name))
				{
					BehaviorTree.BTDebugger.frameRecord.AppendFormat("FPrecondition ok: {0}\n", m_name);
				}
			}
			return resValue;
		}
		// As in the other variants, a missing delegate counts as passing.
		return true;
	}

	private System.Func<object, bool> m_evaluator;
	private string m_name = string.Empty;
}
