/*
 * Holds per-character special abilities chosen by specialType, and registers itself on the sibling
 * Health in Awake so Health can call into it. Deadpool heals on a timer, and WonderWoman and
 * Witcher spawn pooled shields parented to the character. Aquaman routes incoming damage through
 * an absorbing shield, and Rick teleports to a random free spot inside the levelBounds polygon.
 * Shields and effects are placed at health.deathEffect's position.
 */
using System.Collections;
using UnityEngine;
using Ragdoll.HealthSystem;
using ArtificialIntelligence;
using Ragdoll.Settings;
using Photon.Pun;

public class SpecialsCon : MonoBehaviour
{
    [HideInInspector]
    private Health health;
    public SpecialType specialType;
    private float aquaManShieldHealth;
    [HideInInspector]
    internal GameObject aquaShield;
    private int damageCounter;
    [HideInInspector]
    internal WonderShield wwShield; 
    [HideInInspector]
    internal WitcherShield witcherShield;
    private PolygonCollider2D levelBounds;
    [HideInInspector]
    internal bool rickTeleported;
    [HideInInspector]
    internal bool isRickTeleporting;

    void Awake()
    {
        health = GetComponent<Health>();
        health.specials = this;
    }

    void Start()
    {
        if (specialType == SpecialType.Deadpool)
        {
            // The first heal comes after one healDeltaTime, then hpToHeal is added every
            // healDeltaTime.
            InvokeRepeating("DeadpoolHeal",
            GlobalController.instance.gameSettings.specials.healDeltaTime,
            GlobalController.instance.gameSettings.specials.healDeltaTime);
        }
    }

    void DeadpoolHeal()
    {
        health.AddHealth(GlobalController.instance.gameSettings.specials.hpToHeal);
    }

    internal void WonderWomanShield()
    {
        if (specialType == SpecialType.WonderWoman)
        {
            // Counts calls. With hitsToBlock 3, the first two calls only count, and the third
            // spawns a shield and resets the counter to 0.
            damageCounter++;
            if(damageCounter >= GlobalController.instance.gameSettings.specials.hitsToBlock)
            {
                damageCounter = 0;
                GameObject shield = ObjectPooler.instance.GetPooledObject
                (GlobalController.instance.gameSettings.specials.wwShield,
                Vector3.zero,default(Quaternion));
                shield.transform.position = health.deathEffect.transform.position;
                shield.transform.rotation = transform.rotation;
                // Parenting the shield to the character makes it follow the character.
                shield.transform.SetParent(transform);
                wwShield = shield.GetComponent<WonderShield>();
                shield.SetActive(true);
            }
        }
    }

    internal void WitcherShield()
    {
        if (specialType == SpecialType.Witcher)
        {
            // A new shield is spawned only when there is none yet or the current one's collider
            // has been disabled.
            if(witcherShield != null && witcherShield.col.enabled) {return;}
                GameObject shield = ObjectPooler.instance.GetPooledObject
                (GlobalController.instance.gameSettings.specials.witcherShieldPrefab,
                Vector3.zero,default(Quaternion));
                shield.transform.position = health.deathEffect.transform.position;
                shield.transform.rotation = transform.rotation;
                shield.transform.SetParent(transform);
                witcherShield = shield.GetComponent<WitcherShield>();
                shield.SetActive(true);
        }
    }

    internal void AquaMan(float damageTaken,out float damage)
    {
        // damage starts equal to damageTaken, so any path that skips the shield passes the full
        // amount through.
        damage = damageTaken;
        if(specialType == SpecialType.Aquaman && aquaShield != null && 
        aquaShield.activeSelf)
        {
            if(aquaManShieldHealth > 0 && health.alive)
            {
            // Both lines use the incoming damage: shield health drops first, then damage is cut.
            // For example, 20 damage with shieldAbsorb 75 takes 15 from the shield and leaves 5.
            aquaManShieldHealth -= damage * GlobalController.instance.gameSettings.specials.shieldAbsorb/100;
            damage -= damage * GlobalController.instance.gameSettings.specials.shieldAbsorb/100;
            GameObject effect = ObjectPooler.instance.GetPooledObject
            (GlobalController.instance.gameSettings.specials.shieldHit,
            Vector3.zero,default(Quaternion));
            effect.transform.rotation = transform.rotation;
            effect.transform.position = health.deathEffect.transform.position;
            effect.SetActive(true);
            }
            // This runs whether or not this hit was absorbed, so a shield already at zero is
            // stopped again on the next call.
            if(aquaManShieldHealth <= 0)
            {
                DisableWaterShield();
            }
        }
    }

    internal void SetAquaManShield()
    {
        // Each new shield starts again at full shieldHealth.
        aquaManShieldHealth = GlobalController.instance.gameSettings.specials.shieldHealth;
        aquaShield = ObjectPooler.instance.GetPooledObject
        (GlobalController.instance.gameSettings.specials.shield,
            Vector3.zero,default(Quaternion));
        aquaShield.transform.position = health.deathEffect.transform.position;
        aquaShield.transform.rotation = transform.rotation;
        aquaShield.transform.SetParent(transform);
        aquaShield.SetActive(true);
    }

    internal void DisableWaterShield()
    {
        if(aquaShield != null && aquaShield.activeSelf)
        {
            // Only stops the child particle system; the shield object's active state is not
            // changed here.
            aquaShield.GetComponentInChildren<ParticleSystem>().Stop();
        }
    }

    internal void RickTeleport()
    {
        if(specialType != SpecialType.Rick){return;}
        // Online, only the owning client picks the destination, which then reaches every client
        // through the RPC.
        if(PhotonNetwork.IsConnected && !health.photonView.IsMine){return;}
        if(levelBounds == null)
        {
            // The bounds collider is looked up by tag once and then cached.
            levelBounds = GameObject.FindGameObjectWithTag("levelBounds")
            .GetComponent<PolygonCollider2D>();
        }
        float xMin = float.MaxValue;
        float yMin = float.MaxValue;
        float xMax = float.MinValue;
        float yMax = float.MinValue;
        // Builds the world-space bounding box of the polygon's points.
        foreach (Vector2 point in levelBounds.points)
        {
            Vector2 wPos = levelBounds.transform.TransformPoint(point);
            if(wPos.x < xMin){xMin = wPos.x;}
            if(wPos.x > xMax){xMax = wPos.x;}
            if(wPos.y < yMin){yMin = wPos.y;}
            if(wPos.y > yMax){yMax = wPos.y;}
        }
        // Shrinks the box by 5 at the top and on both sides, and by 10 at the bottom.
        yMax -= 5;
        yMin += 10;
        xMax -= 5;
        xMin += 5;
        int cycles = 0;
        Vector2 pos = new Vector2(Random.Range(xMin,xMax),Random.Range(yMin,yMax));
        // A 5 by 7 box centred 1 unit below the candidate must hold no collider found with
        // OverlapBox's default layer mask.
        Collider2D obstacle = Physics2D.OverlapBox(pos - new Vector2(0,1),new Vector2(5,7),0);
        while(obstacle != null)
        {
            cycles++;
            // With cyclesToCheck 10, at most 10 retries follow the first try, 11 samples in all.
            // The break leaves cycles at 11, which the check below turns into no teleport.
            if(cycles > GlobalController.instance.gameSettings.specials.cyclesToCheck){break;}
            pos = new Vector2(Random.Range(xMin,xMax),Random.Range(yMin,yMax));
            obstacle = Physics2D.OverlapBox(pos - new Vector2(0,1),new Vector2(5,7),0);
        }
        if(cycles > GlobalController.instance.gameSettings.specials.cyclesToCheck)
        {
            return;
        }
        if(PhotonNetwork.IsConnected)
        {
            // RpcTarget.All runs Teleport on every client, this one included.
            health.photonView.RPC("Teleport",RpcTarget.All,pos);
        }
        else
        {
            Teleport(pos);
        }
    }

    [PunRPC]
    private void Teleport(Vector2 newPos)
    {
        StartCoroutine(_Teleport(newPos));
    }

    IEnumerator _Teleport(Vector2 newPos)
    {
        // rickTeleported is left true when the move ends; only isRickTeleporting is cleared.
        isRickTeleporting = true;
        rickTeleported = true;
        GameObject effect = ObjectPooler.instance.GetPooledObject(
        GlobalController.instance.gameSettings.specials.teleport,
        Vector3.zero,default(Quaternion));
        
        effect.transform.position = 
        health.deathEffect.transform.position + new Vector3(2.3f,0,0);
        effect.SetActive(true);
        health.ChestRb().velocity = Vector2.zero;
        health.ChestRb().angularVelocity = 0;
        // Stopping the chest and making it kinematic lets it be positioned directly while it
        // slides into the portal.
        health.ChestRb().isKinematic = true;
        
        if(health.current.type == CharacterType.Player){
            health.pl.inputManager.disableControls = true;
            }

        Vector3 thisPos = health.ChestRb().position;
        float time = 0;
        // time reaches 1 after rickMoveTime seconds. Lerp clamps values above 1, so the last frame
        // lands on the portal position, which is read each frame.
        while(time < 1)
        {
            time += Time.deltaTime / GlobalController.instance.gameSettings.specials.rickMoveTime;
            health.ChestRb().position = Vector3.Lerp(thisPos,effect.transform.position,time);
            yield return null;
        }
        
        effect.GetComponent<ParticleSystem>().Stop();
        
        GameObject explosion = ObjectPooler.instance.GetPooledObject(
        GlobalController.instance.gameSettings.specials.portalExpl,Vector3.zero,default(Quaternion));
        explosion.transform.position = effect.transform.position;
        explosion.SetActive(true);
        
        // The root and the gun rigidbody move together so the held gun arrives with the character.
        transform.position = newPos;
        transform.rotation = Quaternion.identity;

        if(health.current.type == CharacterType.Player)
        {
            if(health.pl.gunPos.gunRB != null)
            {
                health.pl.gunPos.gunRB.position = newPos;
            }
        }
        else
        {
            if(health.bot.gunPos.gunRB != null)
            {
                health.bot.gunPos.gunRB.position = newPos;
            }
        }


        // Physics, and for players the controls, are restored only after the move.
        health.ChestRb().isKinematic = false;
        if(health.current.type == CharacterType.Player)
        {
            health.pl.inputManager.disableControls = false;
        }
        isRickTeleporting = false;
    }
}
