/*
 * Fills a Cinemachine target group with players when an "allTargets" message arrives. While
 * distance checking is on, it also adds or removes one extra target depending on how near it is to
 * the local player. Awake caches the group's original targets, and SetOtherTarget places the
 * player targets first and the originals after them. Update acts only after SetOtherTarget has
 * assigned otherTarget.target.
 */
using System.Collections.Generic;
using Cinemachine;
using Managers;
using Person;
using UnityEngine;

public class CameraGroupSetup : MonoBehaviour
{
    public float localPlayerWeight;
    
    public bool addAllPlayers = true;
    
    private CinemachineTargetGroup group;
    List<CinemachineTargetGroup.Target> newTargets
        = new List<CinemachineTargetGroup.Target>();
    
    public bool checkDistance;
    public float distance;

    CinemachineTargetGroup.Target otherTarget;

    CinemachineTargetGroup.Target[] startTargets;

    HealthDamageManager hdm;
    private void Awake()
    {
        group = GetComponent<CinemachineTargetGroup>();
        startTargets = group.m_Targets;
    }

    private void Start()
    {
        hdm = FindObjectOfType<HealthDamageManager>();
    }

    void SetOtherTarget()
    {
        // Prepared here but left out of the group; Update adds it only when it is close enough.
        otherTarget.target = hdm.FindOtherTarget();
        otherTarget.weight = 1;
        otherTarget.radius = 0;

        if (addAllPlayers)
        {
            foreach(Ragdoll.Targets.Target t in hdm.healthDict.Keys)
            {
                CinemachineTargetGroup.Target target
                    = new CinemachineTargetGroup.Target();
                target.target = t.transform;
                // The local player gets localPlayerWeight and every other player gets 1, so the
                // framing can lean toward the local player.
                if(t.gameObject == Player.LocalPlayerInstance)
                {
                    target.weight = localPlayerWeight;
                }
                else
                {
                    target.weight = 1;
                }
                target.radius = 0;
                newTargets.Add(target);
            }
        }
        else
        {
            CinemachineTargetGroup.Target localPlayer
                = new CinemachineTargetGroup.Target();
            localPlayer.target = Player.LocalPlayerInstance.transform;
            localPlayer.weight = localPlayerWeight;
            localPlayer.radius = 0;

            newTargets.Add(localPlayer);
        }

        newTargets.AddRange(startTargets);
        group.m_Targets = newTargets.ToArray();
        
    }

    private void Update()
    {
        if(checkDistance && Player.LocalPlayerInstance != null 
            & otherTarget.target!=null)
        {
            // Vector2.Distance drops the z coordinate, so only the x-y gap is compared with
            // distance.
            if(Vector2.Distance(Player.LocalPlayerInstance.transform.position,
                otherTarget.target.position) <= distance)
            {
                // The Contains checks stop a duplicate add or a removal when absent, and the array
                // is rewritten only when membership changes.
                if(!newTargets.Contains(otherTarget))
                {
                    newTargets.Add(otherTarget);
                    group.m_Targets = newTargets.ToArray();
                }
            }
            else if(newTargets.Contains(otherTarget))
            {
                newTargets.Remove(otherTarget);
                group.m_Targets = newTargets.ToArray();
            }
        }
    }

    private void OnEnable()
    {
        Messenger.AddListener("allTargets", SetOtherTarget);
    }

    private void OnDisable()
    {
        Messenger.RemoveListener("allTargets", SetOtherTarget);
    }
}
