using UnityEngine;

public class ParticleLoopingStop : MonoBehaviour
{
	[SerializeField]
	public GameObject[] _particles;   
    // Start is called before the first frame update
    void Start()
    {
        // Each entry needs a ParticleSystem. It finishes its current cycle, then stops.
        for (int i = 0; i < _particles.Length; i++) 
		{
            var lgd = _particles[i].GetComponent<ParticleSystem>().main;
			lgd.loop = false;
		}
    }
}
