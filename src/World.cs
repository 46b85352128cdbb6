/*
 * In play mode, spins this object and fades UI images in and out as their point transforms turn
 * through a yaw window, keeping each image over its point. In the editor, it snaps each point to
 * local distance 0.5 from the center, facing outward and upright, and draws yellow gizmo spheres.
 */
using UnityEngine;
using System.Collections;

[ExecuteInEditMode]
public class World : MonoBehaviour {
	[System.Serializable]
	public class WorldPointData{
		public Transform tranform;
		public bool isVisible;
		public UnityEngine.UI.Image image;
		public bool isAnimating;

		/// <summary>
		/// Fades alpha from 0 to 1 and scales from 0.3 to 0.7 over 0.3 seconds. Afterwards it sets
		/// the end values exactly, since the last frame may stop short. isAnimating keeps Update
		/// from starting another fade meanwhile.
		/// </summary>
		public IEnumerator makeVisible(){
			isVisible = true;
			isAnimating = true;
			float start = Time.time;
			float duration = 0.3f;
			float end = start + duration;
			while (Time.time < end) {
				image.color = new Color(1,1,1,Mathf.Lerp(0,1,(Time.time - start) / duration));
				image.rectTransform.localScale = Vector3.Lerp(Vector3.one * 0.3f, Vector3.one * 0.7f, (Time.time - start) / duration);
				yield return new WaitForEndOfFrame();
			}
			image.rectTransform.localScale = Vector3.one * 0.7f;
			image.color = new Color(1,1,1,1);
			isAnimating = false;
		}
		/// <summary>
		/// Mirror of makeVisible, from full alpha and 0.7 scale down to 0 and 0.3.
		/// </summary>
		public IEnumerator makeHidden(){
			isVisible = false;
			isAnimating = true;
			float start = Time.time;
			float duration = 0.3f;
			float end = start + duration;
			while (Time.time < end) {
				image.color = new Color(1,1,1,Mathf.Lerp(1,0,(Time.time - start) / duration));
				image.rectTransform.localScale = Vector3.Lerp(Vector3.one * 0.7f, Vector3.one * 0.3f, (Time.time - start) / duration);
				yield return new WaitForEndOfFrame();
			}
			image.rectTransform.localScale = Vector3.one * 0.3f;
			image.color = new Color(1,1,1,0);
			isAnimating = false;
		}
	}
	public WorldPointData[] points;

	void OnEnable(){
		foreach (WorldPointData data in points) {
			data.isVisible = false;
			data.isAnimating = false;
		
			data.image.color = new Color(1,1,1,0);
		}
	}

	void OnDrawGizmos(){
		Gizmos.color = Color.yellow;
		foreach (WorldPointData data in points) {
			Gizmos.DrawSphere(data.tranform.position, 0.1f);
		}
	}

	void Update () {
		if(Application.isPlaying){
			// Turns at 40 degrees per second.
			transform.Rotate(Vector3.up, 40 * Time.deltaTime);
			foreach (WorldPointData data in points) {
				if(!data.isVisible && !data.isAnimating){
					// A point appears when its world yaw is between 110 and 230 degrees and hides
					// once it passes 230. At 110 or below, a visible point stays shown.
					if(data.tranform.eulerAngles.y > 110 && data.tranform.eulerAngles.y < 230){
						StartCoroutine(data.makeVisible());
					}
				}
				if(data.isVisible && !data.isAnimating){
					if(data.tranform.eulerAngles.y > 230){
						StartCoroutine(data.makeHidden());
					}
				}
				// z is fixed at 1 regardless of the point's depth.
				data.image.rectTransform.position = new Vector3(data.tranform.position.x,data.tranform.position.y,1);
			}
		}else{
			foreach (WorldPointData data in points) {
				data.tranform.localPosition = Vector3.Normalize(data.tranform.localPosition)/2;
				// Looking at the point mirrored through the center faces it outward; pitch and
				// roll are then zeroed.
				data.tranform.LookAt(2 * data.tranform.position - transform.position);
				data.tranform.eulerAngles = new Vector3(0, data.tranform.eulerAngles.y, 0f);
			}
		}
	}
}
