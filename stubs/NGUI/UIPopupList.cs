// Replacement for NGUI: UIPopupList, a choice among items; a click opens them, a click on one selects it, and a change of selection sends functionName with it to eventReceiver.
using System.Collections.Generic;
using UnityEngine;

public class UIPopupList : MonoBehaviour
{
	public List<string> items = new List<string>();
	public GameObject eventReceiver;
	public string functionName = "OnSelectionChange";

	[SerializeField] string mSelection;
	GameObject mChild;

	public string selection
	{
		get { return mSelection; }
		set
		{
			if (mSelection == value) return;
			mSelection = value;
			if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
				eventReceiver.SendMessage(functionName, value, SendMessageOptions.DontRequireReceiver);
		}
	}

	// Opens the list: under the child "List", a label with a collider for each item, named after it, that reports its click here.
	void OnClick ()
	{
		if (mChild != null) return;
		mChild = new GameObject("List");
		mChild.transform.parent = transform;
		foreach (string item in items)
		{
			GameObject go = new GameObject(item);
			go.transform.parent = mChild.transform;
			go.AddComponent<UILabel>().text = item;
			go.AddComponent<BoxCollider>();
			UIButtonMessage message = go.AddComponent<UIButtonMessage>();
			message.target = gameObject;
			message.functionName = "OnItemClick";
		}
	}

	void OnItemClick (GameObject item)
	{
		selection = item.name;
		Destroy(mChild);
	}
}
