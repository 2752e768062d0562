/*
 * Level 5 effect with no overrides, so both inherited coroutines end immediately.
 */
using UnityEngine;

public class FeverLv5 : FeverLv
{

}
