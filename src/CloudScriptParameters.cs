// Parameter objects that playfabManager sends to CloudScript functions. Their property names are
// lost, so each holds its constructor arguments in order as Item1, Item2, ...

public sealed class gd
{
}

/// <summary>
/// Values are fixed at construction; each ItemN has only a getter, so it cannot change afterwards.
/// </summary>
public sealed class gi<T1, T2, T3, T4, T5, T6, T7>
{
	public T1 Item1 { get; }
	public T2 Item2 { get; }
	public T3 Item3 { get; }
	public T4 Item4 { get; }
	public T5 Item5 { get; }
	public T6 Item6 { get; }
	public T7 Item7 { get; }

	/// <summary>
	/// Arguments map to properties in order, so the third argument is read back as Item3.
	/// </summary>
	public gi(T1 item1, T2 item2, T3 item3, T4 item4, T5 item5, T6 item6, T7 item7)
	{
		Item1 = item1; Item2 = item2; Item3 = item3; Item4 = item4; Item5 = item5; Item6 = item6; Item7 = item7;
	}
}

/// <summary>
/// The same pattern with six values; gk below holds five.
/// </summary>
public sealed class gj<T1, T2, T3, T4, T5, T6>
{
	public T1 Item1 { get; }
	public T2 Item2 { get; }
	public T3 Item3 { get; }
	public T4 Item4 { get; }
	public T5 Item5 { get; }
	public T6 Item6 { get; }

	public gj(T1 item1, T2 item2, T3 item3, T4 item4, T5 item5, T6 item6)
	{
		Item1 = item1; Item2 = item2; Item3 = item3; Item4 = item4; Item5 = item5; Item6 = item6;
	}
}

public sealed class gk<T1, T2, T3, T4, T5>
{
	public T1 Item1 { get; }
	public T2 Item2 { get; }
	public T3 Item3 { get; }
	public T4 Item4 { get; }
	public T5 Item5 { get; }

	public gk(T1 item1, T2 item2, T3 item3, T4 item4, T5 item5)
	{
		Item1 = item1; Item2 = item2; Item3 = item3; Item4 = item4; Item5 = item5;
	}
}

/// <summary>
/// gl and gm have the same two-value layout but are distinct types, so a gl&lt;A, B&gt; cannot be
/// passed where a gm&lt;A, B&gt; is expected.
/// </summary>
public sealed class gl<T1, T2>
{
	public T1 Item1 { get; }
	public T2 Item2 { get; }

	public gl(T1 item1, T2 item2)
	{
		Item1 = item1; Item2 = item2;
	}
}

public sealed class gm<T1, T2>
{
	public T1 Item1 { get; }
	public T2 Item2 { get; }

	public gm(T1 item1, T2 item2)
	{
		Item1 = item1; Item2 = item2;
	}
}
