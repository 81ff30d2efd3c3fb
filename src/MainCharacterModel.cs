/*
 * Builds the hero's visible costume, turns it with the hero's tilt and skid turns, and plays
 * action and voice sounds. It also routes every collision and trigger contact, sorted by tag, into
 * calls on RunnerHero.current such as kills, jumps, pickups and section changes. Init must run
 * before the first Update, because Update rotates the costume that Init creates. Action sounds
 * come from this model's soundLibrary and voice lines from the costume's own library.
 */
using UnityEngine;

public class MainCharacterModel : MonoBehaviour
{
	public CharacterEquipments equipments;

	public PlayerCostume costume;

	public ActionSoundLibrary soundLibrary;

	public PlayerCostume defaultCostume;

	public PlayerCostume forceCostume;

	public static PlayerCostume selectedCostume;

	public static bool randomCharacter = false;

	private float spinRotation;

	/// <summary>
	/// Plays one clip picked at random; the integer Random.Range excludes its upper bound, so every
	/// index from 0 to Length-1 can be picked. An empty array or sound turned off in the settings
	/// plays nothing.
	/// </summary>
	public void PlaySound(AudioClip[] soundCollection)
	{
		if (soundCollection.Length != 0 && GameSettings.GetSound())
		{
			audio.PlayOneShot(soundCollection[Random.Range(0, soundCollection.Length)]);
		}
	}

	public void PlaySound(AudioClip[] soundCollection, bool canNotPlay)
	{
		if (soundCollection.Length != 0 && GameSettings.GetSound())
		{
			audio.PlayOneShot(soundCollection[Random.Range(0, soundCollection.Length)]);
		}
	}

	/// <summary>
	/// Picks the costume in priority order: the static selectedCostume, then forceCostume, then
	/// defaultCostume. It clones that costume under this model and hands the clone to the
	/// equipment.
	/// </summary>
	public void Init()
	{
		PlayerCostume playerCostume;
		if (selectedCostume != null)
		{
			playerCostume = selectedCostume;
		}
		else if (forceCostume != null)
		{
			playerCostume = forceCostume;
		}
		else
		{
			playerCostume = defaultCostume;
		}
		GameObject costumeObject = (GameObject)Object.Instantiate(playerCostume.gameObject);
		// Parenting comes first, so the prefab's local position, rotation and scale copied next
		// are applied relative to this model.
		costumeObject.transform.parent = transform;
		costumeObject.transform.localPosition = playerCostume.transform.localPosition;
		costumeObject.transform.localRotation = playerCostume.transform.localRotation;
		costumeObject.transform.localScale = playerCostume.transform.localScale;
		costume = costumeObject.GetComponent<PlayerCostume>();
		// Equipment is given the spawned clone, not the prefab, so attachments land on the visible
		// costume.
		equipments.Init(costume);
	}

	private void Update()
	{
		// The rotation is rebuilt from zero every frame, so nothing builds up except the eased
		// spin.
		Vector3 rotation = Vector3.zero;
		rotation.z -= RunnerHero.current.tiltRotation;
		if (RunnerHero.current.skidTurnDirection != 0)
		{
			// While skidding, yaw eases toward 90 times the turn direction. Example: direction 1,
			// spin 0 and a deltaTime of 0.02 give a lerp factor of 0.1, so the spin becomes 9
			// degrees that frame.
			rotation.y = (spinRotation = Mathf.Lerp(spinRotation, 90 * RunnerHero.current.skidTurnDirection, Time.deltaTime * 5f));
		}
		else
		{
			spinRotation = 0f;
			rotation.y += RunnerHero.current.tiltRotation * 3f;
		}
		costume.transform.localRotation = Quaternion.Euler(rotation);
	}

	private void OnControllerColliderHit(ControllerColliderHit hit)
	{
		CollideWithObjects(hit.collider);
	}

	private void OnCollisionEnter(Collision hit)
	{
		CollideWithObjects(hit.collider);
	}

	private void OnCollisionExit(Collision hit)
	{
		CollideWithObjects(hit.collider, exit: true);
	}

	private void OnCollisionStay(Collision hit)
	{
	}

	/// <summary>
	/// Shared handler for every collision and trigger callback; exit is true only for exit events.
	/// OnTriggerStay also calls it each frame, so the same case can run many times during one
	/// contact. Once the hero is dying, every contact is ignored.
	/// </summary>
	private void CollideWithObjects(Collider hit, bool exit = false)
	{
		if (hit != null)
		{
			if (RunnerHero.current.isDying)
			{
				return;
			}
			Transform target = hit.transform;
			switch (hit.transform.tag)
			{
			case "Enemy":
			{
				RunnerEnemy enemy = hit.transform.GetComponent<RunnerEnemy>();
				enemy.SlashDeath();
				break;
			}
			case "JumpTrigger":
				// The trigger is destroyed before the jump, so a stay event on a later frame
				// cannot jump again.
				Object.Destroy(hit.transform.gameObject);
				RunnerHero.current.Jump();
				break;
			case "TutorialEnder":
			{
				TutorialEnder tutorialEnder = hit.transform.GetComponentInChildren<TutorialEnder>();
				tutorialEnder.tutorialParent.FinishTutorial();
				break;
			}
			case "Collectable":
			{
				// A plain collectable takes priority; the buff component is checked only when the
				// plain one is missing.
				CollectableObject collectable = hit.transform.GetComponent<CollectableObject>();
				if (collectable != null)
				{
					RunnerHero.current.AddCollectable(collectable.GetCollectable());
				}
				else
				{
					CollectableBuffObject buffObject = hit.transform.GetComponent<CollectableBuffObject>();
					if (buffObject != null)
					{
						RunnerHero.current.ChangeBuff(buffObject.buffSkill);
						buffObject.GetCollectable();
					}
				}
				break;
			}
			case "Pitfall":
				if (!RunnerHero.current.BackwardScene())
				{
					// Turning off the collider stops later stay events from killing the hero
					// again.
					hit.enabled = false;
					RunnerHero.current.KillMe(PlayerDeath.Pitfall);
				}
				break;
			case "NewSection":
				RunnerHero.current.ActivateSection(hit.transform);
				Object.Destroy(hit.gameObject);
				break;
			case "Spikes":
			case "EnemyProjectile":
			{
				// Spikes are ignored during a backward scene, but enemy projectiles still kill.
				if (hit.transform.tag == "Spikes" && RunnerHero.current.BackwardScene())
				{
					break;
				}
				PlayerDeath playerDeath = PlayerDeath.TrapStatic;
				// The hit may be a child collider, so the parent is treated as the real obstacle
				// for deactivation and for the kill.
				if (target.parent != null)
				{
					target = target.parent;
				}
				if (hit.transform.tag == "EnemyProjectile")
				{
					playerDeath = PlayerDeath.Projectile;
					MoveScriptLocalEnemy projectileMover = target.GetComponent<MoveScriptLocalEnemy>();
					if (projectileMover != null)
					{
						projectileMover.SpawnDeathObject();
					}
					target.gameObject.SetActive(false);
				}
				RunnerEnemy.RemoveRemainingEnemiesToKill(target.gameObject);
				RunnerHero.current.KillMe(playerDeath, target);
				break;
			}
			case "PlatformKill":
				if (!RunnerHero.current.BackwardScene())
				{
					RunnerHero.current.EnterPitfall(enter: false);
					RunnerHero.current.KillMe(PlayerDeath.TrapStatic);
				}
				break;
			case "RampUp":
				break;
			case "Stunnable":
			case "SpikeParent":
			{
				if (RunnerHero.current.AutoPlatform())
				{
					// During automatic platforming, these obstacles trigger a forced jump instead
					// of any damage.
					RunnerHero.current.Jump(force: true);
					break;
				}
				PlatformObject platformObject = target.GetComponent<PlatformObject>();
				RunnerEnemy enemy = target.GetComponent<RunnerEnemy>();
				// With no RunnerEnemy, a PlatformObject always kills. With one, a matching state
				// passes it and a Run obstacle kills; otherwise an enemy that canAttack kills and
				// is removed.
				if (platformObject != null)
				{
					if (enemy == null)
					{
						RunnerHero.current.KillMe(PlayerDeath.TrapStatic, target);
					}
					else if (platformObject.platformState == RunnerHero.current.platformState || platformObject.platformState == PlatformState.Run)
					{
						// The death type follows the obstacle's state: Jump obstacles give
						// TrapJump, Slide obstacles give TrapSlide, and anything else gives
						// TrapStatic.
						PlayerDeath death = PlayerDeath.TrapStatic;
						if (platformObject.platformState == PlatformState.Jump)
						{
							death = PlayerDeath.TrapJump;
						}
						if (platformObject.platformState == PlatformState.Slide)
						{
							death = PlayerDeath.TrapSlide;
						}
						// A Jump or Slide obstacle counts toward the HUD platforming tally only
						// when contact ends, so enter and stay events do not count it repeatedly.
						if (exit)
						{
							if (platformObject.platformState == PlatformState.Jump)
							{
								RunnerHero.current.hudSystem.AddPlatforming(includeJump: true);
							}
							if (platformObject.platformState == PlatformState.Slide)
							{
								RunnerHero.current.hudSystem.AddPlatforming(includeJump: false);
							}
						}
						// This branch is reached only when the states match or the obstacle is
						// Run, so the kill happens only for a Run obstacle hit while the hero is
						// in another state.
						if (platformObject.platformState != RunnerHero.current.platformState)
						{
							RunnerHero.current.KillMe(death, target);
						}
					}
					else if (enemy.canAttack)
					{
						RunnerHero.current.KillMe(enemy.playerDeath, target, damage: true);
						enemy.KillImmediate();
					}
					break;
				}
				PlatformObjectStatic staticObstacle = target.GetComponent<PlatformObjectStatic>();
				// A pitfall obstacle puts the hero into the pitfall state on contact;
				// OnTriggerExit clears it again.
				if (staticObstacle.pitfall)
				{
					RunnerHero.current.EnterPitfall(enter: true);
				}
				if (staticObstacle.platformState == RunnerHero.current.platformState || staticObstacle.platformState == PlatformState.Run)
				{
					// A crate in Run state always stuns the hero; it is smashed unless it is a
					// pillar.
					if (staticObstacle.platformState == PlatformState.Run && staticObstacle.crate)
					{
						if (!staticObstacle.IsPillar())
						{
							staticObstacle.Smash();
						}
						RunnerHero.current.Groggy(staticObstacle);
					}
					if (exit)
					{
						if (staticObstacle.platformState == PlatformState.Jump)
						{
							RunnerHero.current.hudSystem.AddPlatforming(includeJump: true);
						}
						if (staticObstacle.platformState == PlatformState.Slide)
						{
							RunnerHero.current.hudSystem.AddPlatforming(includeJump: false);
						}
					}
				}
				else if (staticObstacle.pitfall)
				{
					RunnerHero.current.KillMe(PlayerDeath.Pitfall);
				}
				else if (staticObstacle.crate)
				{
					staticObstacle.Smash();
					RunnerHero.current.Groggy(staticObstacle);
				}
				else
				{
					PlayerDeath death = PlayerDeath.TrapStatic;
					if (staticObstacle.platformState == PlatformState.Jump)
					{
						death = PlayerDeath.TrapJump;
					}
					if (staticObstacle.platformState == PlatformState.Slide)
					{
						death = PlayerDeath.TrapSlide;
					}
					RunnerHero.current.KillMe(death);
				}
				break;
			}
			}
		}
	}

	private void OnTriggerStay(Collider hit)
	{
		CollideWithObjects(hit);
	}

	/// <summary>
	/// Runs the usual exit handling first, then leaves the pitfall state that entering a static
	/// pitfall obstacle started.
	/// </summary>
	private void OnTriggerExit(Collider hit)
	{
		CollideWithObjects(hit, exit: true);
		switch (hit.transform.tag)
		{
		case "Stunnable":
		case "SpikeParent":
		{
			PlatformObjectStatic staticObstacle = hit.transform.GetComponent<PlatformObjectStatic>();
			if (staticObstacle != null && staticObstacle.pitfall)
			{
				RunnerHero.current.EnterPitfall(enter: false);
			}
			break;
		}
		}
	}

	private void OnTriggerEnter(Collider hit)
	{
		CollideWithObjects(hit);
	}

	public void Slide()
	{
		PlaySound(soundLibrary.slide);
	}

	/// <summary>
	/// Jump sounds, like the jump voice, are muted during a backward scene.
	/// </summary>
	public void Jump()
	{
		if (!RunnerHero.current.BackwardScene())
		{
			PlaySound(soundLibrary.jump);
		}
	}

	public void SwitchLane()
	{
		PlaySound(soundLibrary.switchLane);
	}

	/// <summary>
	/// A hit plays two layered sounds: the slash and a hit confirmation.
	/// </summary>
	public void SlashHit()
	{
		PlaySound(soundLibrary.slashHit);
		PlaySound(soundLibrary.hitConfirm);
	}

	public void SlashMiss()
	{
		PlaySound(soundLibrary.slashMiss);
	}

	public void VoiceAttack()
	{
		PlaySound(costume.soundLibrary.voiceAttack, canNotPlay: true);
	}

	public void VoiceDeath()
	{
		PlaySound(costume.soundLibrary.voiceDeath, canNotPlay: true);
	}

	public void VoiceDodge()
	{
		PlaySound(costume.soundLibrary.voiceDodge, canNotPlay: true);
	}

	public void VoiceJump()
	{
		if (!RunnerHero.current.BackwardScene())
		{
			PlaySound(costume.soundLibrary.voiceJump, canNotPlay: true);
		}
	}

	public void VoiceRevive()
	{
		PlaySound(costume.soundLibrary.voiceRevive, canNotPlay: true);
	}

	public void VoiceSlash()
	{
		PlaySound(costume.soundLibrary.voiceSlash, canNotPlay: true);
	}

	public void VoiceSlide()
	{
		PlaySound(costume.soundLibrary.voiceSlide, canNotPlay: true);
	}

	public void VoiceThrowShuriken()
	{
		PlaySound(costume.soundLibrary.voiceThrowShuriken, canNotPlay: true);
	}

	public void VoiceTurnCorner()
	{
		PlaySound(costume.soundLibrary.voiceTurnCorner, canNotPlay: true);
	}
}
