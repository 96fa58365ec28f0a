/*
 * Destroys its object once the particle systems cached from its children at Start have begun
 * playing and have then all stopped.
 */
using UnityEngine;
using System;
using System.Linq;

namespace Vellatix.Duels
{
	public class DestroyParticleAtEnd : MonoBehaviour {

	    bool _started;
	    ParticleSystem[] _particles;
	    
	    void Start()
	    {
	        _particles = GetComponentsInChildren<ParticleSystem>();
	    }
	    
	    void Update ()
	    {
	        var playing = _particles.Where(p => p.isPlaying);
	        
	        // Until some system is seen playing nothing happens, so an effect that starts late is
	        // not removed early.
	        if (!_started)
	        {
	            if (playing.Count() > 0)
	            {
	                _started = true;   
	            }
	            else
	            {
	                return;
	            }
	        }
	        
            if (playing.Count() == 0)
	        {
	            Destroy(gameObject);   
	        }
		}
	}
}
