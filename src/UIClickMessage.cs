/*
 * Passes a click on to target by calling the method named in function through SendMessage. It
 * sends no argument, intParam or strParam, as chosen by paramType. DontRequireReceiver means
 * nothing is raised when target has no such method.
 */
using UnityEngine;

public class UIClickMessage : MonoBehaviour
{
	public enum ParamType
	{
		none,
		useIntParam,
		useStrParam,
	}

	public GameObject target;
	public string function;
	public ParamType paramType;
	public int intParam;
	public string strParam = string.Empty;

	void Start()
	{

	}

	void OnClick()
	{
		switch (paramType)
		{
		case ParamType.none:
			target.SendMessage(function, SendMessageOptions.DontRequireReceiver);
			break;
		case ParamType.useIntParam:
			target.SendMessage(function, intParam, SendMessageOptions.DontRequireReceiver);
			break;
		case ParamType.useStrParam:
			target.SendMessage(function, strParam, SendMessageOptions.DontRequireReceiver);
			break;
		}
	}
}
