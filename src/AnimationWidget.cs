/*
 * Mirrors the attached UIWidget's size into public floats at Start and writes them back, truncated
 * to int, every frame.
 */
using UnityEngine;

[ExecuteInEditMode]
public class AnimationWidget : MonoBehaviour {
	public float width;
	public float height;
	UIWidget widget;

	void Start () {
		widget = transform.GetComponent<UIWidget>();
		if(widget != null){
			width = widget.width;
			height = widget.height;
		}
	}

	void Update () {
		if(widget != null){
			widget.width = (int)width;
			widget.height = (int)height;
		}
	}
}
