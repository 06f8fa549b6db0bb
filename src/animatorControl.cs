/*
 * Drives the character's Animator from player state each frame. Movement axes become damped blend
 * parameters. The jump, crouch, gun, shoot, reload, switch, throw and aim states read from
 * playerController, WeaponManager and playerShoot become triggers, bools and layer weights. Each
 * state has a *_control flag holding the last value seen, so a trigger fires only on the frame
 * that state changes, not every frame. Layers without transitions are faded in and out by
 * coroutines that step their weight every 0.05 s. A throw is split so that the real throw call
 * waits until the animation reaches its release state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(playerController))]
[RequireComponent(typeof(WeaponManager))]
[RequireComponent(typeof(playerShoot))]
public class animatorControl : MonoBehaviour
{
    [HideInInspector]
    public Animator animator;
    private float ani_x;
    private float ani_y;

    private playerController playercontroller;
    private WeaponManager weaponManager;
    private playerShoot playershoot;
    private playerMoter playermoter;
    /// <summary>
    /// Set when a throw starts and cleared once CmdThrow has been called, so the throw call happens
    /// at most once per animation.
    /// </summary>
    private bool hasThrow = true;

    /// <summary>
    /// Each *_control flag remembers the state seen on the previous check; comparing against it is
    /// what turns a held state into one-shot triggers.
    /// </summary>
    private bool jump_control = false;
    private bool down_control = false;
    private bool downdown_control = false;
    private bool hasgun_control = false;
    private bool shooting_control = false;
    private bool reload_control = false;
    private bool switch_control = false;
    private bool throw_control = false;
    private bool aimming_control = false;
    //动画部分结束

    float JumpLayerTimeIdle = 0;
    float DownLayerTimeIdle = 0;

    private void Start()
    {
        // The Animator must sit on the first child of this object's first child.
        animator = transform.GetChild(0).GetChild(0).GetComponent<Animator>();
        playercontroller = GetComponent<playerController>();
        weaponManager = GetComponent<WeaponManager>();
        playershoot = GetComponent<playerShoot>();
        playermoter = GetComponent<playerMoter>();
    }

    private void Update()
    {
        //以下:animator变量控制人物

        ani_x = Input.GetAxis("Horizontal");//获取横向输入
        ani_y = Input.GetAxis("Vertical");//获取纵向输入
        // Ctrl halves the axes and Shift doubles them. Holding both gives 0.5 × 2 = 1, the plain
        // value. Full forward with Shift gives ydrive 2; with Ctrl it gives 0.5.
        if (Input.GetKey(KeyCode.LeftControl))
        {
            ani_x *= 0.5f;
            ani_y *= 0.5f;
        }
        if (Input.GetKey(KeyCode.LeftShift))
        {
            ani_x *= 2;
            ani_y *= 2;
        }
        // inputdrive is the larger of the two magnitudes, so a diagonal of x 0.7, y 0.7 drives it
        // at 0.7, not at their sum.
        float ani_input = Mathf.Max(Mathf.Abs(ani_y), Mathf.Abs(ani_x));//设置权重

        // The 0.05 damp time moves each parameter gradually toward its target instead of snapping.
        animator.SetFloat("inputdrive", ani_input, 0.05f, Time.deltaTime);//输入mix
        animator.SetFloat("xdrive", ani_x, 0.05f, Time.deltaTime);//输入x
        animator.SetFloat("ydrive", ani_y, 0.05f, Time.deltaTime);//输入y

        Jump_Part();
        Down_Part();
        HasGun_Part();

        // Shoot_Part runs before Reload_Part, so it checks reload_control as it stood at the end
        // of the previous frame.
        Shoot_Part();
        Reload_Part();
        Switch_Part();
        Throw_Part();
        Aimming_Part();
    }

    //以下为人物动画函数部分

    private void Jump_Part()
    {
        // On the frame jumping begins, fade in layer 4 and fire Jump; on the frame it ends, fade
        // the layer out and clear noGunJump.
        if (playercontroller.GetIsJump() == true)
        {
            if (jump_control == false)
            {
                StartCoroutine(JumpTimePlay());
                jump_control = true;
                animator.SetTrigger("Jump");
            }
        }
        else
        {
            if (jump_control == true)
            {
                StartCoroutine(JumpTimeOutPlay());
                animator.SetBool("noGunJump",false);
            }
            jump_control = false;
        }
    }

    private void Down_Part()
    {
        if (playercontroller.GetIsDown() == true)
        {
            // A crouch only begins while no jump is in progress. If down is still held after the
            // jump ends, the crouch starts on a later frame, because down_control stayed false.
            if (down_control == false && jump_control == false)
            {
                StartCoroutine(DownTimePlay());
                down_control = true;
                animator.SetTrigger("Down");
                // The camera is lowered with the crouch and raised again when the crouch ends.
                playermoter.SetCameraDown();
            }
        }
        else
        {
            if (down_control == true)
            {
                StartCoroutine(DownTimeOutPlay());
                playermoter.SetCameraUp();
            }
            down_control = false;
        }
    }

    private void HasGun_Part()
    {
        // Fires hasGun or notGun only when WeaponManager's answer differs from the last one seen.
        if (weaponManager.GetIfHasGun() == true)
        {
            if (hasgun_control == false)
            {
                animator.SetTrigger("hasGun");
                hasgun_control = true;
            }
        }
        else
        {
            if (hasgun_control == true)
            {
                animator.SetTrigger("notGun");
                hasgun_control = false;
            }
        }
    }

    private void Shoot_Part()
    {
        if (playershoot.GetIfIsShooting() == true)
        {
            // Shooting cannot start during a reload. While aiming, shoot is not triggered here
            // because aimIenum fires it after entering the aim pose.
            if (shooting_control == false && reload_control == false)
            {
                animator.SetBool("isshooting", true);
                if (!aimming_control) {
                    animator.SetTrigger("shoot");
                }
                shooting_control = true;
            }
        }
        else
        {
            if (shooting_control == true)
            {
                animator.SetBool("isshooting", false);
                // When shooting stops while aiming, aiming is triggered to return to the aim pose
                // instead of notshoot.
                if (!aimming_control) {
                    animator.SetTrigger("notshoot");
                }
                else {
                    animator.SetTrigger("aiming");
                }
                shooting_control = false;
            }
        }
    }

    private void Reload_Part()
    {
        if (weaponManager.GetIfIsReloading() == true)
        {
            if (reload_control == false)
            {
                animator.SetTrigger("reload");
                reload_control = true;
            }
        }
        else
        {
            if (reload_control == true)
            {
                animator.SetTrigger("notreload");
                reload_control = false;
            }
        }
    }

    private void Switch_Part()
    {
        if (weaponManager.isSwitching == true)
        {
            if (switch_control == false)
            {
                animator.SetTrigger("change");
                switch_control = true;
            }
        }
        else
        {
            // After a switch ends, hasGun or notGun is fired again to restore the pose for
            // whatever is now held; hasgun_control is left unchanged.
            if (switch_control == true)
            {
                if (weaponManager.GetIfHasGun())
                {
                    animator.SetTrigger("hasGun");
                }
                else
                {
                    animator.SetTrigger("notGun");
                }
                switch_control = false;
            }
        }
    }

    private void Throw_Part()
    {
        if (playershoot.GetIfIsThrowing() == true)
        {
            if (throw_control == false)
            {
                // throw_control stays set until throwWait clears it 3 s after the throw input
                // ends, so no new throw can start before then.
                animator.SetTrigger("tothrow");
                throw_control = true;
                hasThrow = true;
            }
        }
        else
        {
            // hasThrow is cleared once the "dun_renghou" state is reached; until then reng is
            // already set, so the wait starts once per throw.
            if (throw_control == true && hasThrow == true && !animator.GetBool("reng"))
            {
                animator.SetBool("reng", true);
                StartCoroutine(throwWait());
            }
        }

        // Layer 1 reaching dun_renghou is the release point. CmdThrow is called there once, and
        // hasThrow then blocks repeats while the state keeps playing.
        if (animator.GetCurrentAnimatorStateInfo(1).IsName("dun_renghou"))
        {
            if (hasThrow == true)
            {
                playershoot.CmdThrow();
                hasThrow = false;
            }
        }
    }

    private void Aimming_Part()
    {
        if (playercontroller.isAimming == true)
        {
            // aiming is set every frame while aiming, but the coroutine and flag start only on the
            // first such frame, and not during a reload.
            animator.SetTrigger("aiming");
            if (aimming_control == false && reload_control == false)
            {
                StartCoroutine(aimIenum());
                aimming_control = true;
            }
        }
        else
        {
            if (aimming_control == true)
            {
                StartCoroutine(NoaimIenum());
                aimming_control = false;
            }
        }
    }

    //从这里开始，是几个没有设置transition的动画部分
    IEnumerator JumpTimePlay() {
        // Two steps of 0.5 raise the weight 0 → 0.5 → 1.0 over 0.1 s; the final call pins it at
        // exactly 1.
        for (int i = 0; i < 2; i++) {
            JumpLayerTimeIdle += 0.5f;
            animator.SetLayerWeight(4, JumpLayerTimeIdle);
            yield return new WaitForSeconds(0.05f);
        }
        animator.SetLayerWeight(4, 1f);
    }

    IEnumerator DownTimePlay() {
        // Five steps of 0.2 raise the crouch layer from 0 to 1 over 0.25 s before pinning it at 1.
        for (int i = 0; i < 5; i++)
        {
            DownLayerTimeIdle += 0.2f;
            animator.SetLayerWeight(2, DownLayerTimeIdle);
            yield return new WaitForSeconds(0.05f);
        }
        animator.SetLayerWeight(2, 1f);
    }

    /// <summary>
    /// Mirror of JumpTimePlay: steps the shared weight down by 0.5 twice, then pins it at 0.
    /// </summary>
    IEnumerator JumpTimeOutPlay() {
        for (int i = 0; i < 2; i++)
        {
            JumpLayerTimeIdle -= 0.5f;
            animator.SetLayerWeight(4, JumpLayerTimeIdle);
            yield return new WaitForSeconds(0.05f);
        }
        animator.SetLayerWeight(4, 0f);
    }

    IEnumerator DownTimeOutPlay() {
        for (int i = 0; i < 5; i++)
        {
            DownLayerTimeIdle -= 0.2f;
            animator.SetLayerWeight(2, DownLayerTimeIdle);
            yield return new WaitForSeconds(0.05f);
        }
        animator.SetLayerWeight(2, 0f);
    }

    IEnumerator throwWait() {
        // For these 3 s, reng stays set and throw_control stays raised. Together they block both a
        // repeat of the release branch and a new throw start.
        yield return new WaitForSeconds(3f);
        animator.SetBool("reng", false);
        throw_control = false;
    }

    /// <summary>
    /// Paired with NoaimIenum, which undoes it in reverse: notshoot first, then notaim after the
    /// same 0.1 s gap.
    /// </summary>
    IEnumerator aimIenum() {
        animator.SetTrigger("aiming");
        yield return new WaitForSeconds(0.1f);
        animator.SetTrigger("shoot");
    }

    IEnumerator NoaimIenum() {
        animator.SetTrigger("notshoot");
        yield return new WaitForSeconds(0.1f);
        animator.SetTrigger("notaim");

    }
}
