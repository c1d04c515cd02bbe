/*
 * Drives a hammer special that pushes its rigidbody toward target. Each enable hides the holder's
 * gun sprites and its particles other than those named GlowGun. After hitDelay it ramps an impulse
 * toward target until the first collision, or until hammerLiveTime deactivates it. The first
 * contact spawns a pooled body or ground hit effect, freezes the body and deactivates the object
 * 0.1 seconds later. OnDisable restores the gun visuals and resets the pose so the pooled object
 * can be enabled again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HarleyHammer : MonoBehaviour
{
    public Rigidbody2D rb;
    public GunPosition gp;
    public Transform forcePoint;
    public float force;
    public float rotationSpeed;
    public float hitDelay;
    public float timeToAddForce;
    private SpriteRenderer[] gunSprite;
    private ParticleSystem[] particles;
    
    [HideInInspector]
    internal Vector2 target;

    private Collider2D col;
    private GameObject hitEffect;
    private Vector2 startPos;

    void Awake()
    {
        col = GetComponent<Collider2D>();
        startPos = transform.localPosition;
        if(gp.type == CharacterType.Player)
        {
            // The hit is credited to the holder's current unit, chosen by whether the GunPosition
            // belongs to a player or a bot.
            GetComponent<CollisionEffectsController>().shootedUnit = gp.player.current;
        }
        else
        {
            GetComponent<CollisionEffectsController>().shootedUnit = gp.bot.current;
        }
    }

    void OnEnable()
    {
        hitEffect = null;
        col.enabled = true;
        // Copying the holder's layer puts the hammer on the same collision layer as its owner.
        SetLayer();
        if(gp.gunRB != null)
        {
            gunSprite = gp.gunRB.GetComponentsInChildren<SpriteRenderer>();
            particles = gp.gunRB.GetComponentsInChildren<ParticleSystem>();
        }
        if(gunSprite != null)
        {
            for(int i=0;i<gunSprite.Length;i++)
            {
                gunSprite[i].enabled = false;
            }
        }
        if(particles != null)
        {
            for(int i=0;i<particles.Length;i++)
            {
                // Particles whose names start with GlowGun keep running while the rest of the gun
                // is hidden.
                if(!particles[i].gameObject.name.StartsWith("GlowGun"))
                {
                    particles[i].gameObject.SetActive(false);
                }
            }
        }
        Invoke("AddForce",hitDelay);
        Invoke("Disable",GlobalController.instance.gameSettings.specials.hammerLiveTime);
    }

    void OnDisable()
    {
        if(gunSprite != null)
        {
            for(int i=0;i<gunSprite.Length;i++)
            {
                gunSprite[i].enabled = true;
            }
        }
        if(particles != null)
        {
            for(int i=0;i<particles.Length;i++)
            {
                if(!particles[i].gameObject.name.StartsWith("GlowGun"))
                {
                    particles[i].gameObject.SetActive(true);
                }
            }
        }
        gunSprite = null;
        particles = null;
        // The integer Random overload gives a whole-degree tilt from -15 to 14 for the next use.
        transform.localRotation = Quaternion.Euler(0,0,Random.Range(-15,15));
        transform.localPosition = startPos;
        StopAllCoroutines();
        CancelInvoke();
    }

    void SetLayer()
    {
        gameObject.layer = gp.gameObject.layer;
    }

    void AddForce()
    {
        StartCoroutine(AddForceOverTime());
    }

    IEnumerator AddForceOverTime()
    {
       float percent = 0;
       while(percent < 1)
       {
           // percent rises by deltaTime/timeToAddForce each frame. For example, 0.5 s at 60 fps
           // adds about 0.033 per frame over about 30 frames. It is raised before use, so the last
           // frame can push slightly past full force.
           percent += Time.deltaTime / timeToAddForce;
           // The impulse points from forcePoint to target and is reapplied every frame, so the
           // push grows as percent rises.
           rb.AddForceAtPosition((target - (Vector2)forcePoint.position).normalized * force * percent,
           forcePoint.position,ForceMode2D.Impulse);
           yield return null;
       }
    }

    void OnCollisionEnter2D(Collision2D other)
    {
        // Turning the collider off at once means only the first contact produces an effect.
        col.enabled = false;
        if(hitEffect == null)
        {
            // Layers in bodyLayerMask get the harleyHit effect, and any other layer gets
            // harleyGround.
            if(GlobalController.instance.gameSettings.layerMask.bodyLayerMask.value == 
            (GlobalController.instance.gameSettings.layerMask.bodyLayerMask | 
            (1 << other.gameObject.layer)))
            {
                hitEffect = ObjectPooler.instance.GetPooledObject(
                    GlobalController.instance.gameSettings.specials.harleyHit,
                    Vector3.zero,default(Quaternion));
                if(hitEffect != null)
                {
                    hitEffect.transform.position = other.GetContact(0).point;
                    hitEffect.SetActive(true);
                }
            }
            else
            {
                hitEffect = ObjectPooler.instance.GetPooledObject(
                    GlobalController.instance.gameSettings.specials.harleyGround,
                    Vector3.zero,default(Quaternion));
                if(hitEffect != null)
                {
                    hitEffect.transform.position = other.GetContact(0).point;
                    hitEffect.SetActive(true);
                }
            }
            Invoke("Disable",0.1f);
            StopAllCoroutines();
            rb.velocity = Vector2.zero;
            rb.angularVelocity = 0;
        }
    }

    void Disable()
    {
        gameObject.SetActive(false);
    }
}
