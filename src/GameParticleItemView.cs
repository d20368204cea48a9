using UnityEngine;

/// <summary>
/// 粒子view
/// </summary>
public class GameParticleItemView :MonoBehaviour
{
    // Update is called once per frame
    void Update()
    {
        if (this.gameObject.GetComponent<ParticleSystem>() == null)
        {
            return;
        }
        if (!this.gameObject.GetComponent<ParticleSystem>().IsAlive())
        {
            Destroy(this.gameObject);
        }
    }
}
