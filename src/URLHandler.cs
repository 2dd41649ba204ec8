/*
 * Writes link markup built from this object's name into the linked HTMLTexture; each callback logs
 * its parameter and writes the other callback's link form.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class URLHandler : MonoBehaviour
{
	public HTMLTexture t;

	public void OnURLLoad(object param)
	{
		// For an object named Page: <a href="unity:AnotherHandler@/Page?test">Clicky2 Page</a>
		// followed by the same URL as plain text.
		t.html = RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("<a href=\"unity:AnotherHandler@/", base.name), "?test\">Clicky2 "), base.name), "</a>"), "unity:AnotherHandler@/"), base.name), "?test");
		// param is typed object, so the + is resolved at runtime.
		Debug.Log(RuntimeServices.InvokeBinaryOperator("op_Addition", "URL:", param));
	}

	public void AnotherHandler(object param)
	{
		Debug.Log(RuntimeServices.InvokeBinaryOperator("op_Addition", "URL2:", param));
		// Same markup as Main writes: the plain unity:/ prefix and the label Clicky.
		t.html = RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("<a href=\"unity:/", base.name), "?test\">Clicky "), base.name), "</a>"), "unity:/"), base.name), "?test");
	}

	public void Main()
	{
		t.html = RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("<a href=\"unity:/", base.name), "?test\">Clicky "), base.name), "</a>"), "unity:/"), base.name), "?test");
	}
}
