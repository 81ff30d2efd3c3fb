/*
 * Shows a lock marker whose animation and material follow a shared projectile flag, and keeps a
 * label showing the hero's current shuriken count. Update sets the flag from canShoot, faces the
 * first camera, then calls UpdateVisuals. UpdateVisuals restarts the animation and swaps the
 * material only when the flag differs from what this lock last showed. OnEnable forces one
 * refresh.
 */
using UnityEngine;

public class EnemyLock : MonoBehaviour {

    public Transform lockModel;

    public Material noProjectileMaterial;
    public Material withProjectileMaterial;

    public TextMesh shurikenText;

    bool shownProjectile;

    public bool initLock = true;

	/// <summary>
	/// This field is static, so every lock shares it. Update writes it just before reading it, but
	/// OnEnable reads whatever value the most recent Update of any lock left.
	/// </summary>
	static bool currentProjectile = true;
    public bool canShoot = true;

    void ActivateWhite()
    {
        lockModel.animation.Play("LockAnimation");
        lockModel.renderer.material = withProjectileMaterial;
    }

    void ActivateRed()
    {
        if (RunnerHero.DebugMode)
            Debug.Log("red");
        lockModel.animation.Play("LockAnimationNoProjectile");
        lockModel.renderer.material = noProjectileMaterial;
    }

    void UpdateVisuals(bool force)
    {
        // Without force, the animation restarts only when the flag changes, not on every frame.
        if (force || EnemyLock.currentProjectile != shownProjectile)
        {
            shownProjectile = EnemyLock.currentProjectile;
            if (EnemyLock.currentProjectile)
            {
                ActivateWhite();
            }
            else
            {
                ActivateRed();
            }
        }
    }

    void OnEnable()
    {
        UpdateVisuals(true);
    }

    void FixedUpdate()
    {
        // The cast to int drops any fractional part before the count is shown.
        shurikenText.text = ((int)RunnerHero.current.hudSystem.shurikenCurrent).ToString();
    }


    void Update()
    {
        initLock = false;
        EnemyLock.currentProjectile = true;
        if (!canShoot)
        {
            EnemyLock.currentProjectile = false;
        }

        transform.rotation = Camera.allCameras[0].transform.rotation;

        UpdateVisuals(false);
    }
}
