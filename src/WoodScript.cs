/*
 * Breakable wood block whose random health drops with each hit. Once health falls below zero, the
 * block scores a point, plays a sound and is replaced by a smashed prefab and particles chosen by
 * myNum. Collisions, smasher triggers and explosions all feed one Smash path, which ignores blocks
 * that are already smashed, not yet started or off screen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using MoreMountains.NiceVibrations;
using UnityEngine.Networking;
using Stores;

public class WoodScript : MonoBehaviour {

public SpriteRenderer spriteRenderer;
public Sprite damagedSprite;

public int myNum = 1;
int health = 4;

Transform _transform;

bool smashed = false;

Vector3 explosionPoint;

void Start () {
	// The integer Range excludes 5, so health starts at 3 or 4. From 3, plain hits go to 2, 1 and
	// 0, and the fourth reaches -1 and smashes the block.
	health = UnityEngine.Random.Range(3,5); //3,5

	_transform = transform;

	// Any sprite set in the inspector is replaced here, and myNum also picks the smashed prefab.
	damagedSprite = SpriteManager.instance.GetSprite("woodDamaged0"+myNum+"Sprite");


}

IEnumerator Test () {
	yield return new WaitForSeconds(5f);
	Smash();
}

void Smash () {
	Smash(false, 0f);
}

void Smash (bool isExplosion, float explosionDistance) {

		if (smashed || _transform == null)
			return;

		if (!spriteRenderer.isVisible)
			return;

		if (isExplosion) {
			// Explosions more than 2 units away do one damage, and closer ones do two.
			if (explosionDistance > 2f)
				health -= 1;
			else
				health -= 2;
		} else {
			health -= 1;
		}

		// The damaged sprite shows only when health lands exactly on 1, so a two-point hit from 2
		// skips it.
		if (health == 1) {
			spriteRenderer.sprite = damagedSprite;
		}
		if (health < 0) {
			DestructionScript.instance.AddToScore(1, _transform);

			// This is set before the destroy so further hits in the same frame return early.
			smashed = true;

			AudioManager.instance.Play("wood"+UnityEngine.Random.Range(1,6));

			var smashedFab = Resources.Load<GameObject>("Level Objects/Smashed/Wood0" + myNum.ToString() + "_smashed");
			GameObject wood = Instantiate<GameObject>(smashedFab);
			wood.transform.SetParent(_transform.parent);
			wood.transform.localPosition = _transform.localPosition;

			SmashObjects so = wood.GetComponent<SmashObjects>();
			// The smashed copy receives the explosion point stored by OnTriggerEnter2D and whether
			// this hit was an explosion.
			so.explosionPoint = explosionPoint;
			so.exploded = isExplosion;

			GameObject smash = Instantiate<GameObject>(Resources.Load<GameObject>("Particles/WoodSmash"));
			smash.transform.SetParent(_transform.parent);
			smash.transform.localPosition = _transform.localPosition;

			Destroy(smash, 4f);
			Destroy(gameObject);
		}
}

void OnCollisionEnter2D (Collision2D other) {
	// An impact faster than 5 and a character contact are checked separately, so one collision can
	// count as two hits.
	if (other.relativeVelocity.magnitude > 5f)
	{
		Smash();
	}

	if (other.gameObject.GetComponent<CharacterScript>() != null)
	{
		Smash();
		AudioManager.instance.Play("wood"+UnityEngine.Random.Range(1,6));
	}
}

void OnTriggerEnter2D (Collider2D other) {

	if (other.tag == "Smasher" && GameVars.activeShot != ShotType.Perfect)
	{
		EventManager.TriggerEvent("HitObject");
	}
	
	if (other.tag == "Smasher") 
	{
		if (GameVars.activeShot == ShotType.Perfect || GameVars.perfectSmashing || GameVars.stillGoingUp || GameVars.spinSmashPower > 2.5f)
		{
			// Zeroing health makes this single hit drop it to -1, which smashes a visible block at
			// once.
			health = 0;
			Smash();
		}
	}

	if (other.tag == "Explosion") {
		float explosionDistance = Vector2.Distance(_transform.position, other.transform.position);
		// The point must be stored before Smash, which hands it to the smashed copy.
		explosionPoint = other.transform.position;
		float explosionAngle = 180f + LD.AngleOf(transform.position, other.transform.position);
		float explosionPower = UnityEngine.Random.Range(5f, 10f);
		GetComponent<Rigidbody2D>().velocity = LD.GetPower(explosionAngle, explosionPower);
		Smash(true, explosionDistance);
	}
}

}
