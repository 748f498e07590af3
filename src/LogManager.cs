/*
 * An empty MonoBehaviour component; its constructor and Start have no body.
 */
using UnityEngine;

public class LogManager : MonoBehaviour
{
	public LogManager ()
	{
	}

	void Start ()
	{
	}
}
