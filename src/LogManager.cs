using System.Runtime.CompilerServices;
using UnityEngine;

/// <summary>
/// Empty component; it defines no behaviour.
/// </summary>
public class LogManager : MonoBehaviour
{
	[MethodImpl(MethodImplOptions.NoInlining)]
	public LogManager ()
	{
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	void Start ()
	{
	}
}
