/*
 * Spawns roses that fall onto the scene while an effect runs, driven by showEffectRoseSingal.
 * Value 0 starts a coroutine that creates a rose every 0.1 to 0.5 seconds until value 1 clears the
 * shared isEffectShow flag. Value 2 destroys every child that carries a BoxCollider. Each rose
 * starts above and around the main camera and tweens to a random point near the character root.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TabTale;

public class ShowDropRoseView : GameView
{
	[Inject]
	public GameData gameData{ get; set; }
	[Inject]
	public GamePlayerDressController dressCtrl{ get; set; }

	public GameObject rosePrefab;
	private bool isEffectShow = false;
	private List<List<Vector3>> recordVecs;
	private Transform mMainCameraTrans;
	public float factor = 100f;
	protected override void OnRegister()
	{
		base.OnRegister();
		this.gameData.showEffectRoseSingal.AddListener(this.ShowRoseEffectEvent);//0:播放，1：结束
		this.recordVecs = new List<List<Vector3>> ();
	}

	protected override void OnUnRegister()
	{
		this.gameData.showEffectRoseSingal.RemoveListener(this.ShowRoseEffectEvent);
		base.OnUnRegister();
	}

	private void ShowRoseEffectEvent(int pShow)
	{
		switch (pShow) {
		case 0:
			// Each 0 starts another coroutine; all running ones stop together once the flag is
			// cleared.
			StartCoroutine (this.StartPlayRoseEffect ());
			break;
		case 1:
			this.isEffectShow = false;
			break;
		case 2:
			BoxCollider[] flowers = this.transform.GetComponentsInChildren<BoxCollider>();
			for (int i = 0; i < flowers.Length; i++) {
				// Destroys the collider's whole GameObject, not just the component.
				Destroy (flowers [i].gameObject);
			}
			break;
		}
	}

	IEnumerator StartPlayRoseEffect()
	{
		this.isEffectShow = true;
		float pTime = 0f;
		while (this.isEffectShow) {
			// pTime holds the next spawn time; starting at 0 makes the first rose appear on the
			// first frame.
			if (pTime < Time.time) {
				pTime = Time.time + Random.Range (0.1f, 0.5f);
				this.CreateRose ();	
			}
			yield return new WaitForEndOfFrame ();
		}
	}

	private void CreateRose()
	{
		// The camera transform is cached on first use; roses are skipped until a main camera and a
		// character root both exist.
		if (this.mMainCameraTrans == null) {
			this.mMainCameraTrans = Camera.main.transform;
		}
		if (this.mMainCameraTrans == null) {
			return;
		}
		if (this.dressCtrl == null) {
			return;
		}
		if (this.dressCtrl.mCharacterRootTrans == null) {
			return;
		}
		Transform pTargetTrans = this.dressCtrl.mCharacterRootTrans;
		List<Vector3> pRoseVec = new List<Vector3> ();
		//设置起始位置
		Vector3 pStartPos = this.mMainCameraTrans.position;
		pStartPos.x += Random.Range(-1f, 1f);
		pStartPos.y += Random.Range(1.5f , 2.5f);
		pStartPos.z += Random.Range(-1f, 1f);
		pRoseVec.Add(pStartPos);
		//设置终点位置
		Vector3 pEndPos = new Vector3( pTargetTrans.transform.position.x + Random.Range(-1.5f, 1.5f), 0.1f, pTargetTrans.transform.position.z + Random.Range(-1.5f, 1.5f));
		float pStart = Random.Range(0.0f, 0.1f);
		pRoseVec.Add(new Vector3((pStartPos.x + pEndPos.x) * 0.7f, (pStartPos.y + pEndPos.y) * 0.7f, (pStartPos.z + pEndPos.z) * 0.7f));
		pRoseVec.Add(new Vector3((pStartPos.x + pEndPos.x) * 0.3f, (pStartPos.y + pEndPos.y) * 0.3f, (pStartPos.z + pEndPos.z) * 0.3f));
		pRoseVec.Add(pEndPos);
		pRoseVec.Add(pEndPos);
		GameObject pRose = GameObject.Instantiate(this.rosePrefab) as GameObject;
		pRose.transform.SetParent (this.transform);
		pRose.transform.position = pStartPos;
		// Faces the world point (0, 1..1.8, 0), then turns a random 0 to 180 degrees around y.
		pRose.transform.LookAt (Vector3.up * Random.Range (1f, 1.8f));
		pRose.transform.localEulerAngles += Vector3.up * Random.Range (0f, 180f);
		// Straight-line fall lasting 1 to 2 seconds; the rose stays in place afterwards until
		// signal 2 removes it.
		LeanTween.move (pRose, pEndPos, Random.Range (1f, 2f));
	}
}
