/*
 * Declares a parameterless callback type for work passed around as a value.
 */
using UnityEngine;

public delegate void Task();
