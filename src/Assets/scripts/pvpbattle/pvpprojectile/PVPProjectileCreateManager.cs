/*
 * Spawns projectiles, aims each at its target with a launch velocity, and tracks live ones so
 * frame updates reach them. Random values come from an injected integer list indexed by current
 * frame plus creation count, so setRandomList must supply a non-empty list before creatProjectile
 * runs. Destroyed projectiles report back through a delegate and leave the list.
 */
using UnityEngine;
using System.Collections.Generic;

public class PVPProjectileCreateManager : MonoBehaviour {
  List<Projectile> projectiles = new List<Projectile>();

  private const float force = 80f;
  private const float variance = 5f;

  List<int> randomList = new List<int>();

  /// <summary>
  /// Last frame given to onGamePlayUpDate; with projectID it selects randomList entries.
  /// </summary>
  int framNumber = 0;
  int projectID = 0;

  void Start () {
  }

  void Update () {
  }

  public void init() {
  }

  public void setRandomList(List<int> list) {
     randomList = list;
  }

  public void onGamePlayUpDate(int frame) {
    framNumber = frame;
    for(int i = 0; i < projectiles.Count; i++) {
      projectiles[i].onGamePlayUpDate(frame);
    }
  }

  string creatProjectileFrame = "Creat Projectile :";

  public Projectile creatProjectile(Transform projectile, Transform distTransform,
                                    float attackDamage, float attackTime, Vector3 _startPosition,
                                    CreatHitFloatTextController.FloatTextType type) {
    Transform tobj = null;
    Projectile projectileScript = null;
    // A null prefab returns null and leaves projectID unchanged.
    if (projectile != null) {
      tobj = Instantiate(projectile, _startPosition, Quaternion.identity) as Transform;
      tobj.gameObject.name = "Projectile" + projectID.ToString();
      // Needs a scene object named "ProjectileLayer"; local z is then reset to 0 under it.
      Transform mapArrowLayer = GameObject.Find("ProjectileLayer").transform;
      tobj.parent = mapArrowLayer;
      Vector3 pos = tobj.localPosition;
      pos = new Vector3(tobj.localPosition.x, tobj.localPosition.y, 0f);
      tobj.localPosition = pos;

      projectileScript = tobj.GetComponent<Projectile>();
      projectileScript.setAttackTarget(distTransform);
      projectileScript.setAttackDamage(attackDamage);
      projectileScript.setArrackDamageTime(attackTime);
      projectileScript.setFloatTextType(type);
      projectileScript.projectileDestroyDelegate += projectileDestroy;
      projectiles.Add(projectileScript);

      // Aims at a chosen aiming spot; this and eta below read the same randomList entry.
      Vector2 dist = getAimingSpot(distTransform).position - _startPosition;

      float eta;
      // With no prefab eta, flight time is 1 plus r/200, e.g. r = 40 gives 1.2; otherwise r/1000
      // is added to the prefab's eta.
      if (projectileScript.eta <= 0) {
        eta = 1 + randomList[(framNumber + projectID)%randomList.Count]/200f;
      } else {
        eta =  projectileScript.eta + randomList[(framNumber + projectID)%randomList.Count]/1000f;
      }

      float velocity_x = projectileScript.velocity_x == 0 ? dist.x / eta: projectileScript.velocity_x;
      // Unset prefab velocities are computed so the projectile reaches the target after eta
      // seconds; with dy = 0, eta = 1.2, g = -9.81, vy is about 5.89.
      float velocity_y = projectileScript.velocity_y < 0 ? dist.y / eta - Physics2D.gravity.y * eta / 2 : projectileScript.velocity_y;

      projectileScript.setVelocity(new Vector3(velocity_x,velocity_y, 0));

      creatProjectileFrame = creatProjectileFrame + " Fram : " + framNumber.ToString() + " ID : " +
        projectID.ToString() + "||";

      // Next projectile this frame reads a different randomList entry.
      projectID ++;
    }
    return projectileScript;
  }

  public void projectileDestroy(GameObject p) {
    p.GetComponent<Projectile>().projectileDestroyDelegate -= projectileDestroy;
    projectiles.Remove(p.GetComponent<Projectile>());
  }

  /// <summary>
  /// Returns a random AimingSpot child under the target's last AimingSpotCount child, or the target
  /// itself when none exists.
  /// </summary>
  Transform getAimingSpot(Transform pTransform){
    List<Transform> result = new List<Transform>();
    Transform aimingSpotCount = null;
    foreach(Transform t in pTransform){
      if (t.tag == "AimingSpotCount") {
        aimingSpotCount = t;
      }
    }

    if (aimingSpotCount != null) {
      foreach(Transform t in aimingSpotCount){
        if (t.tag == "AimingSpot") {
          result.Add(t);
        }
      }
    }

    Transform targetSpot;
    if (result.Count == 0) {
      targetSpot = pTransform;
    } else {
      int randomSpet = randomList[(framNumber + projectID)%randomList.Count] % result.Count;
      targetSpot = result[randomSpet];
    }

    return targetSpot;
  }

  public void showProjectileString() {
  }

  public void destroyAllProjectiles() {
     // Copies the list first, then destroys each copied projectile's GameObject.
     List<Projectile> projectileSet = new List<Projectile>();
     for(int i = 0; i < projectiles.Count; i ++) {
       projectileSet.Add(projectiles[i]);
     }

     for(int i = 0; i < projectiles.Count; i ++) {
       Destroy(projectileSet[i].gameObject);
     }
  }
}
