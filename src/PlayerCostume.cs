// Assets/Script/PlayerCostume.cs
using UnityEngine;
using System.Collections;

public class PlayerCostume : MonoBehaviour {
    public Transform characterUpperBody;
    public Transform leftHand;
    public Transform rightHand;
    public Transform scarfParent;
    /// <summary>
    /// GetActiveSkill turns this value into display text; it defaults to BulletTime.
    /// </summary>
    public BuffSkills activeSkill = BuffSkills.BulletTime;
    public Transform shurikenSpawn;
    public Transform shadowObject;
    [HideInInspector]
    private float lookAtWeight;

    private Vector3 lookAtPosition = Vector3.zero;

    public SkinnedMeshRenderer modelObject;
    public Animator animator;

    
    public Material damageMaterial;
    public PlayerSoundLibrary soundLibrary;

    public bool hasScarf = true;

    /// <summary>
    /// Passive perks, each read through its Can method. In Awake, DoubleJump and DoubleSlide also
    /// set animator flags.
    /// </summary>
    public bool DoubleJump, SpinAttack, DoubleSlide, InstantLane, NoShuriken, DoubleRubies, MoreSakura, MoreBuff, EasyMode, HardMode;
    public bool specialEndscreen;
    /// <summary>
    /// Records that the buff value was written to the materials, so Update resets _BuffTime only
    /// once after the buff ends.
    /// </summary>
    bool hasChanged;

    public bool CanDoubleJump()
    {
        return DoubleJump;
    }

    public bool CanSpinAttack()
    {
        return SpinAttack;
    }
    
    public bool CanDoubleSlide()
    {
        return DoubleSlide;
    }

    public bool CanInstantLane()
    {
        return InstantLane;
    }

    public bool CanNoShuriken()
    {
        return NoShuriken;
    }

    public bool CanDoubleRubies()
    {
        return DoubleRubies;
    }

    public bool CanMoreSakura()
    {
        return MoreSakura;
    }

    public bool CanMoreBuff()
    {
        return MoreBuff;
    }

    public bool CanEasyMode()
    {
        return EasyMode;
    }

    public bool CanHardMode()
    {
        return HardMode;
    }

    /// <summary>
    /// Gives display names for the four listed skills; for example, RunStep shows as Dash Attack.
    /// Any other value falls back to its enum name.
    /// </summary>
    public string GetActiveSkill()
    {
        switch (activeSkill)
        {
            case BuffSkills.BulletTime:
            return "Bullet Time";
            case BuffSkills.BackStep:
            return "Back Step";
            case BuffSkills.RunStep:
            return "Dash Attack";
            case BuffSkills.SlashAll:
            return "Slash All";
        }
        return activeSkill.ToString();
    }

    /// <summary>
    /// Joins the names of all enabled perks in declaration order with no separator; for example,
    /// DoubleJump plus MoreBuff gives "Double JumpMore Buff". With no perks enabled, it returns the
    /// fallback text.
    /// </summary>
    public string GetPassiveSkill()
    {
        string r = string.Empty;
        if (DoubleJump)
            r += "Double Jump";
        if (SpinAttack)
            r += "Spin Attack";
        if (DoubleSlide)
            r += "Double Slide";
        if (InstantLane)
            r += "Instant Lane";
        if (NoShuriken)
            r += "No Shuriken";
        if (DoubleRubies)
            r += "Double Rubies";
        if (MoreSakura)
            r += "More Sakura";
        if (MoreBuff)
            r += "More Buff";
        if (EasyMode)
            r += "Easy Mode";
        if (HardMode)
            r += "Hard Mode";
        if (r == string.Empty)
            r = "No Special Move";
        return r;
    }

    /// <summary>
    /// Sets the named float on every material of the model, waits blinkLength seconds, then sets it
    /// back to 0. If blinks overlap, the first one to finish resets the value.
    /// </summary>
    IEnumerator CoroutineDamageBlink (string materialName, float val, float blinkLength)
    {
        foreach (Material mat in modelObject.materials)
            mat.SetFloat(materialName, val);
        yield return new WaitForSeconds(blinkLength);
        foreach (Material mat in modelObject.materials)
            mat.SetFloat(materialName, 0);
    }

    public void CollectBlink()
    {
        StartCoroutine(CoroutineDamageBlink("_Collect", -3, 0.1f));
    }

    public void DamageBlink()
    {
        StartCoroutine(CoroutineDamageBlink("_BuffTime", 1, 0.4f));
    }

    Material[] getOriginalMaterials()
    {
        Material[] materials = new Material[modelObject.materials.Length];
        for (int i = 0; i < modelObject.materials.Length; i++)
            materials[i] = modelObject.materials[i];
        return materials;
    }

    /// <summary>
    /// Slide is set to 5, so DoubleSlide is 6. The value records which move is under way so that
    /// only the matching ToNone call can end it.
    /// </summary>
    private enum ModelPlatformState { None, Jump, DoubleJump, Slide =5, DoubleSlide };
    private ModelPlatformState currentState = ModelPlatformState.None;
    /// <summary>
    /// StateToNone ignores calls until this time; StateCancel sets it.
    /// </summary>
    private float stateCancelTime;
    
    void Awake()
    {
        // With no hero instance the component disables itself, so Update does not run.
        if (RunnerHero.current == null)
        {
            enabled = false;
            return;
        }
        // The animator flags for the double moves are set only once, here.
        if (CanDoubleJump())
            animator.SetBool("Double Jump", true);
        if (CanDoubleSlide())
            animator.SetBool("Double Slide", true);
    }

    // Buff change material
    bool UseBuffMaterial()
    {
        // The buff material applies only to a timed buff, and only while the hero reports the
        // skill as used.
        if (!RunnerHero.current.currentBuff.isTime)
            return false;
        return RunnerHero.current.isSkillUsed();
    }
    
    void Update()
    {
        // Ended game
        if (RunnerHero.current.isDying)
        {
            // Once the hero is dying, the buff glow is cleared every frame and nothing else runs.
            foreach (Material mat in modelObject.materials)
                mat.SetFloat("_BuffTime", 0);
            return;
        }
        
        if (UseBuffMaterial())
        {
            // Writes the buff's remaining use to _BuffTime every frame, so the glow follows it.
            foreach (Material mat in modelObject.materials)
                mat.SetFloat("_BuffTime", RunnerHero.current.currentBuff.useLeft);
            hasChanged = true;
        }
        else if (hasChanged) // No buff, normal material.
        {
            foreach (Material mat in modelObject.materials)
                mat.SetFloat("_BuffTime", 0);
            hasChanged = false;
        }
    }

    private void IKLookAt(Vector3 position)
    {
        lookAtWeight = 3f;
        animator.SetLookAtWeight(lookAtWeight, 0.3f, 1, 1, 0.5f);
        animator.SetLookAtPosition(position);
    }

    // deactivate shadowObject when dying or in tutorial
    void OnAnimatorIK(int layerIndex) {
        if (RunnerHero.current.isDying || RunnerHero.current.hudSystem.tutorial)
        {
            if (shadowObject != null && shadowObject.gameObject.activeSelf)
                shadowObject.gameObject.SetActive(false);
        }
    }
    
    /// <summary>
    /// Each StateTo method records the local move and sets the hero's platform state. The single
    /// and double versions of a move give the hero the same Jump or Slide state.
    /// </summary>
    public void StateToDoubleJump()
    {
        currentState = ModelPlatformState.DoubleJump;
        RunnerHero.current.platformState = PlatformState.Jump;
    }

    public void StateToJump()
    {
        currentState = ModelPlatformState.Jump;
        RunnerHero.current.platformState = PlatformState.Jump;
    }
    
    public void StateToDoubleSlide()
    {
        currentState = ModelPlatformState.DoubleSlide;
        RunnerHero.current.platformState = PlatformState.Slide;
    }

    public void StateToSlide()
    {
        currentState = ModelPlatformState.Slide;
        RunnerHero.current.platformState = PlatformState.Slide;
    }

    /// <summary>
    /// Each ToNone method ends the move only if it is still the recorded one, so an end call for a
    /// different move is ignored.
    /// </summary>
    public void StateDoubleJumpToNone()
    {
        if (currentState == ModelPlatformState.DoubleJump)
        {
            StateToNone();
        }
    }

    public void StateJumpToNone()
    {
        if (currentState == ModelPlatformState.Jump)
        {
            StateToNone();
        }
    }

    public void StateDoubleSlideToNone()
    {
        if (currentState == ModelPlatformState.DoubleSlide)
        {
            StateToNone();
        }
    }

    public void StateSlideToNone()
    {
        if (currentState == ModelPlatformState.Slide)
        {
            StateToNone();
        }
    }

    /// <summary>
    /// Calls are ignored until 0.2 seconds after StateCancel; for example, a cancel at t=5.0 blocks
    /// them until after t=5.2. currentState is not cleared here.
    /// </summary>
    public void StateToNone()
    {
        if (Time.time > stateCancelTime)
        {
            RunnerHero.current.StateToNone();
        }
    }

    public void ShowDustSmallLocomotion()
    {
        // Plays a weak quake together with small dust on the hero.
        RunnerHero.current.QuakeWeak();
        RunnerHero.current.ShowDustSmallLocomotion();
    }

    public void StateCancel()
    {
        stateCancelTime = Time.time + 0.2f;
    }
}
