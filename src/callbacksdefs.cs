using UnityEngine;

/** 
 * Contains various types of delegates.
 */

// basic callbacks

public delegate void Callback();
/// <summary>
/// Generic callback taking one argument.
/// </summary>
public delegate void Callback<T>(T arg1);
public delegate void Callback<T,U> (T arg1, U arg2);
public delegate void Callback<T,U,V> (T arg1, U arg2, V arg3);
