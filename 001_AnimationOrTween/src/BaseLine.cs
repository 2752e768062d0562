/*
 * Stores a single touched flag other components read and set.
 */
using UnityEngine;

public class BaseLine : MonoBehaviour {

	bool _isTouched;

	public bool isTouched {
		get
		{
			return _isTouched;
		}
		set
		{
			_isTouched = value;
		}
	}
}
