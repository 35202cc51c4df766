using UnityEngine;
using System.Collections;

using GalnoLor;
using LeopotamGroup.Common;

public class WeaponScript : MonoBehaviour
{
    private Transform body;
    public Animation root;
    public Rigidbody player;
    public AnimationClip draw;
    public AnimationClip reload;
    public AnimationClip fire;
    public AnimationClip idle;
    public AnimationClip hide;
    public AnimationClip run;

    // ammo 
    public int bullets = 12;
    public int clips = 120;
    public int bulletInClip = 12;

    // fire a rate
    public float fireDelay = 0.9f;

    // reload time
    public float reloadDelay = 2.2f;

    // aiming
    public bool backwardsHideAnimation = true;
    public bool useAiming = true;
    public bool aimed = false;
    public float aimInSpeed = 0.4f;
    public float aimOutSpeed = 0.6f;
    public float aimFOV = 10;
    public float fovSpeed = 2;

    // for lighting
    public bool useFireLight = false;
    public Light fireLight;

    // fire a sounds

    public AudioSource drawSound;
    public AudioSource reloadSound;
    public AudioSource fireSound;
    public AudioSource emptySound;

    // fire aperture

    public Renderer muzzleFlash;

    // HUD positions

    public Vector3 aimPos;
    public Vector3 middlePos;
    public Vector3 aimRot;
    public Vector3 middleRot;

    // pistol shells

    public Rigidbody emptyHull;
    public Transform hullPosition;
    public int hullSpeed = 4;

    // shooting mechanism

    public bool useFireRigidbodyForce = true;
    public float rigidbodyForce = 10;
    public float accuracy = 10.0f;
    public float shootRange = 150.0f;
    public string gunName = "PM";

    // crosshair

    public Camera mainCamera;
    public Camera weaponCamera;
    public SmartCrosshair crosshair;
    public float crosshairSize = 90;

    // holes

    public GameObject woodImpact;

    private bool isActive, isReloading;

    private float startFOVMain, startFOVWeapon;

    public LayerMask shotMask;
    // time when the next shot is allowed
    private float timer;
    // when player shoots agent the hit deals this damage !
    public float baseHitPower = 20;
    public HitType hitType;
    // for normal reload : is doesn`t take all clips to fire
    private int lastClipBullets;

    // awake and fix

    void Awake()
    {
        // Clip names registered here are the strings every other method plays by, so renaming one
        // breaks those calls.
        body = root.gameObject.transform;
        startFOVMain = mainCamera.fieldOfView;
        startFOVWeapon = weaponCamera.fieldOfView;
        root.AddClip(draw, "draw");
        root.AddClip(idle, "idle");
        root.AddClip(hide, "hide");
        root.AddClip(fire, "fire");
        root.AddClip(reload, "reload");
        root.AddClip(run, "run");
        // A speed of -1 plays the hide clip backwards, so it starts from its end frame.
        if (backwardsHideAnimation)
            root["hide"].speed = -1;
    }

    // animation

    public void PlayAnimation(string a)
    {
        Debug.Log(a);
        // Animations requested during a reload are dropped rather than queued, so the reload clip
        // is never cut off.
        if (!isReloading)
        {
            root.CrossFadeQueued(a);
        }
    }

    // aiming camera for detection that user aimed by weapon

    public void AimWeapon()
    {
        aimed = !aimed;
    }

    // switch weapon on or remove

    public void SwitchStatus(bool activated)
    {
        isActive = activated;
        Renderer[] rends = gameObject.GetComponentsInChildren<Renderer>();
        drawSound.Play();
        if (activated)
        {
            root.CrossFade("draw");
            foreach (Renderer rend in rends)
            {
                // Renderers are matched by object name, so any child sharing the muzzle flash's
                // name is also skipped.
                if (rend.gameObject.name != muzzleFlash.gameObject.name)
                    rend.enabled = true;
            }
        }
        else
        {
            root.CrossFade("hide");
            foreach (Renderer rend in rends)
            {
                if (rend.gameObject.name != muzzleFlash.gameObject.name)
                    rend.enabled = false;
            }
        }
    }

    // reload
    
    public IEnumerator Reload()
    {
        isReloading = true;
        useAiming = false;
        reloadSound.Play();
        root.Rewind("reload");
        root.CrossFade("reload");
        // A full clip is taken from the reserve when enough remains; otherwise the remainder is
        // used and the reserve empties.
        if (clips >= bulletInClip) {
			clips -= bulletInClip;
		} else {
			// This simplifies to the remaining clips, e.g. clips 5, bulletInClip 12 gives 12 - 7 =
			// 5.
			lastClipBullets = bulletInClip - (clips - bulletInClip) * -1;
			clips = 0;
		}

        // Bullets are refilled only after the delay, so firing stays blocked for the whole reload.
        yield return new WaitForSeconds(reloadDelay);
        isReloading = false;
        useAiming = true;
        
        // lastClipBullets is never reset, so once set it is used for every later reload.
        if(lastClipBullets != 0){
        	bullets = lastClipBullets;
        }else{
        	bullets = bulletInClip;
        }
    }

    // shoot

    public IEnumerator Fire()
    {
        // creating variables that we need fire
        float curSpeed = PlayerManager.Instance.GetCurrentSpeed();
        // if weapon isn`t reloading or no bullets = no fire
        if (Time.time > timer && bullets > 0 && !isReloading && !PlayerManager.Instance.IsJumping() && (curSpeed < 0.1f) )
        {
            // standard and aimed shoots
            float spread;
            if (aimed)
            {
            	// Aiming shrinks the base spread tenfold, e.g. accuracy 10 gives -1..1 instead of
            	// -10..10.
            	spread = Random.Range(-accuracy / 10, accuracy / 10) + Random.Range(-accuracy, accuracy) * curSpeed;
            }
            else
            {
                spread = Random.Range(-accuracy, accuracy) + Random.Range(-accuracy, accuracy) * curSpeed;
            }
            // direction only sets the push on a hit rigidbody; the ray below decides what is hit.
            Vector3 direction = transform.TransformDirection(Random.Range(-spread, spread), Random.Range(-spread, spread), 1); 

            // raycast for shooting

            RaycastHit hit;  

            // The ray starts from the screen centre offset by up to spread pixels on each axis.
            Ray ray = UnityEngine.Camera.main.ScreenPointToRay(new Vector2(Screen.width / 2 + Random.Range(-spread, spread), Screen.height / 2 + Random.Range(-spread, spread)));

            if (Physics.Raycast(ray, out hit, shootRange, shotMask))
            {   
                var contact = hit.point;
                var rotation = Quaternion.FromToRotation(Vector3.up, hit.normal);

                // if we are shooting by bullet and lhit object of has rigidbody we are adding force to him 
                if (hit.rigidbody && useFireRigidbodyForce)
                    hit.rigidbody.AddForceAtPosition(rigidbodyForce * direction, hit.point);

                // standard hole if object doesn`t have tag
                if (hit.transform.tag == "Untagged") {
                    var holeWood = Instantiate(woodImpact, contact, rotation) as GameObject;  
                    holeWood.transform.parent = hit.transform;  
                }

                // hit the agent

                if (hit.transform.tag == "Agent") {
                    int numAgent = 0; 

                    // check which agent we caught 

                    if(int.TryParse(hit.transform.name.Substring(0,hit.transform.name.IndexOf("_")),out numAgent))
                    {
                        // The index is checked only against the upper bound before indexing the
                        // agents list.
                        if(numAgent < Data.Instance.numAgents)
                        {
							Data.Instance.agents[numAgent].OnHit(baseHitPower, hitType, uint.MaxValue);
                        }
                    }
                }  				                 

            }  

            // we shooting we are
            fireSound.Play();

            root.Stop("idle");
            root.Rewind("fire");
            root.CrossFade("fire");
            // The next shot is allowed fireDelay seconds after this one, whatever the coroutine
            // still does.
            timer = Time.time + fireDelay;
            muzzleFlash.enabled = true;
            if (useFireLight) {
                fireLight.enabled = true;
            }
            Rigidbody shell = Instantiate(emptyHull, hullPosition.position, hullPosition.rotation) as Rigidbody;
            // Random.Range with ints excludes the upper bound, so hullSpeed 4 gives -1..3.
            int forX = Random.Range(-1, hullSpeed);
            int forZ = Random.Range(-1, hullSpeed / 2);
            shell.velocity = transform.TransformDirection(new Vector3(forX, 0, forZ));

            yield return new WaitForSeconds(fireDelay / 10);
            
            if (useFireLight)
                fireLight.enabled = false;
            muzzleFlash.enabled = false;
            // The bullet is taken after the flash delay, so the count drops a tenth of fireDelay
            // after the shot.
            bullets--;

            // enlarge the crosshair after the shot
            crosshair.maxCrosshairRange = crosshairSize;
            crosshair.PlusSize();
            
            yield return new WaitForSeconds(fireDelay / 2);
            // restore interface size
            crosshair.Reset();
        }

        // if bullets not enough we play empty sound
        if (bullets == 0 && clips == 0)
            emptySound.Play();
    }

    void FixedUpdate()
    {
        // Running above this speed overrides aiming and switches to the run clip unless reload or
        // fire is playing.
        if (PlayerManager.Instance.GetCurrentSpeed() > 0.092f)
        {
            if (!root.IsPlaying("reload") && !root.IsPlaying("fire"))
            {
                root.CrossFade("run");
                aimed = false;
            }
        }
        else
        {
            if (!root.IsPlaying("reload") && !root.IsPlaying("fire"))
            {
                if (!aimed || !useAiming)
                    root.CrossFade("idle");
            }
        }
            
        // Auto-reload starts once the clip is empty and reserve ammo remains; isReloading stops it
        // from starting twice.
        if (clips > 0 && !isReloading && bullets == 0)
            StartCoroutine(Reload());
    }

        public void Update()
        {
            // aiming 
            if (useAiming)
            {
                if (aimed && !PlayerManager.Instance.IsJumping() && (PlayerManager.Instance.GetCurrentSpeed() < 0.1f))
                {
                    root.Stop("idle");
                    // Each camera zooms toward its own start FOV minus aimFOV, by
                    // fovSpeed per frame, so the step can overshoot.
                    if (mainCamera.fieldOfView > startFOVMain - aimFOV)
                        mainCamera.fieldOfView -= fovSpeed;
                    if (weaponCamera.fieldOfView > startFOVWeapon - aimFOV)
                        weaponCamera.fieldOfView -= fovSpeed;
                    transform.localPosition = Vector3.Lerp(transform.localPosition, aimPos, aimInSpeed * Time.deltaTime);
                    transform.localRotation = Quaternion.Slerp(transform.localRotation, Quaternion.Euler(aimRot), Time.deltaTime * 2);
                }
                else
                {
                    // Zooming out, each camera goes back to its own start FOV.
                    if (mainCamera.fieldOfView < startFOVMain)
                        mainCamera.fieldOfView += fovSpeed;
                    if (weaponCamera.fieldOfView < startFOVWeapon)
                        weaponCamera.fieldOfView += fovSpeed;
                    transform.localPosition = Vector3.Lerp(transform.localPosition, middlePos, aimOutSpeed * Time.deltaTime);
                    transform.localRotation = Quaternion.Slerp(transform.localRotation, Quaternion.Euler(middleRot), Time.deltaTime * 2);
                }
            }
        else
        {
            if (mainCamera.fieldOfView < startFOVMain)
                mainCamera.fieldOfView += fovSpeed;
            if (weaponCamera.fieldOfView < startFOVWeapon)
                weaponCamera.fieldOfView += fovSpeed;
            transform.localPosition = Vector3.Lerp(transform.localPosition, middlePos, aimOutSpeed * Time.deltaTime);
            transform.localRotation = Quaternion.Slerp(transform.localRotation, Quaternion.Euler(middleRot), Time.deltaTime * 2);
        }
    }
}
