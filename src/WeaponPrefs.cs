/*
 * Holds per-weapon settings for cursor, zoom, audio, reload timing and animation clips. While
 * enabled, it drives the global shader float _VertexLight from the x scale of a barrel-flash
 * child. That only happens if a CharacterHands object existed when the component was enabled.
 */
using UnityEngine;

public class WeaponPrefs : MonoBehaviour {
	public int weaponId;


	public CursorTypes cursorType;
	public float cursorRange;
	public float zoomFactor;

	public AudioType fireAudio;
	public AudioType fireEmptyAudio;
	public AudioType reloadRemoveAudio;
	public AudioType reloadInsertAudio;
	public AudioType reloadInstallAudio;

	public float reloadFrame;
	public float reloadEmptyFrame;
	public float reloadRemoveFrame;
	public float reloadInsertFrame;
	public float reloadInstallFrame;
	public AnimationClip[] animClips;

	[HideInInspector] public int magazine;

	Transform barrelFire;
	bool syncFire;

	void OnEnable(){
		// The barrel-flash child is found by the weapon's key from Weapons.weapons plus a fixed
		// suffix.
		barrelFire = transform.FindChild(Weapons.weapons[weaponId].weaponKey + "_ates");
		if(GameObject.Find("CharacterHands") != null){
			barrelFire.gameObject.SetActive(true);
			syncFire = true;
		}else{
			barrelFire.gameObject.SetActive(false);
			syncFire = false;
		}
	}
	void OnDisable(){
		syncFire = false;
		// Clears the global light so the value does not stay set after the weapon is disabled.
		Shader.SetGlobalFloat("_VertexLight", 0);
	}

	void Update () {
		if(syncFire){
			// Scales of 0.05 or less are treated as no flash, and the light is set to zero.
			if(barrelFire.localScale.x > 0.05f){
				Shader.SetGlobalFloat("_VertexLight", barrelFire.localScale.x);
			}else{
				Shader.SetGlobalFloat("_VertexLight", 0);
			}
		}
	}
}
