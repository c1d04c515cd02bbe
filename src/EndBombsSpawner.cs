/*
 * Drops pooled bombs in a timed chain. Start schedules the first Spawn after delay. Spawn picks a
 * random point inside the spawnSize box around spawnStart, a rotation and a sideways impulse.
 * SpawnObject places the bomb and schedules the next Spawn after spawnDelay. Online, only the
 * master client picks the values and sends them to every client by RPC, so all clients place the
 * same bomb.
 */
using UnityEngine;
using Photon.Pun;

public class EndBombsSpawner : MonoBehaviour
{
    public float delay;
    public Vector2 spawnSize;
    public Vector2 spawnStart;
    public GameObject bombPrefab;
    public float spawnDelay;
    public float maxXForce;
    private PhotonView photonView;
    private float time;

    void Start()
    {
        photonView = GetComponent<PhotonView>();
        Invoke("Spawn",delay);
    }

    void OnDisable()
    {
        CancelInvoke();
    }

    void Spawn()
    {
        float x = spawnStart.x + Random.Range(-spawnSize.x/2f,spawnSize.x/2f);
        float y = spawnStart.y + Random.Range(-spawnSize.y/2f,spawnSize.y/2f);
        float force = Random.Range(-maxXForce,maxXForce);
        // This uses the integer overload, so the angle is a whole number from -359 to 358.
        float rotZ = Random.Range(-359,359);
        if(PhotonNetwork.IsConnected)
        {
            if(PhotonNetwork.IsMasterClient)
            {
                photonView.RPC("SpawnObject",RpcTarget.All,x,y,rotZ,force);
            }
        }
        else
        {
             SpawnObject(x,y,rotZ,force);
        }
    }

     [PunRPC]
     private void SpawnObject(float posX,float posY,float rotZ,float force)
     {
         GameObject obj = ObjectPooler.instance.GetPooledObject
         (bombPrefab,new Vector3(posX,posY,0f) + transform.position,Quaternion.Euler(0,0,rotZ));
         // When the pool is empty, the method returns before the next Invoke, which ends the
         // chain.
         if(obj == null){return;}
         obj.SetActive(true);
         
         obj.GetComponent<Rigidbody2D>().AddForce(new Vector2(force,0),
         ForceMode2D.Impulse);
         
         Invoke("Spawn",spawnDelay);
     }

     void OnDrawGizmosSelected()
     {
         Gizmos.DrawWireCube(spawnStart + (Vector2)transform.position,spawnSize);
     }
}
