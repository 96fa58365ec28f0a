/*
 * Animates its local scale between _minScale and _maxScale over _timeToScale seconds and hides or
 * shows its child particle systems along with it. The object starts at _maxScale. Shrink hides the
 * particles before scaling down, and Grow starts scaling up before showing them. Each call stops
 * the previous coroutine, so only one scaling runs at a time.
 */
using UnityEngine;
using System.Collections;
using System.Linq;


namespace Vellatix.Duels
{

    public class TransformScaler : MonoBehaviour
    {
        [SerializeField] float _timeToScale;
	    [SerializeField] Vector3 _minScale;
	    [SerializeField] Vector3 _maxScale;

	    Coroutine _coroutine;
	    ParticleSystem[] _particlesToEnable;
	   
	    void Start()
	    {
	        transform.localScale = _maxScale;
	    }

	    public void Shrink()
	    {
            SwitchParticles(false);
	        if (_coroutine != null)
	        {
	            StopCoroutine(_coroutine);   
	        }
	        _coroutine = StartCoroutine(C_Scale(true));
	    }
	    
	    public void Grow()
	    {
	        if (_coroutine != null)
	        {
	            StopCoroutine(_coroutine);   
	        }
	        _coroutine = StartCoroutine(C_Scale(false));
	        SwitchParticles(true);
	    }

	    IEnumerator C_Scale(bool shrink)
	    {
            var startTime = Time.time;
            while (Time.time - startTime < _timeToScale)
            {
                // The fraction is elapsed time over _timeToScale: with 2 seconds, 0.5 seconds in
                // gives 0.25. A zero _timeToScale skips the loop.
                transform.localScale = !shrink ? 
                    Vector3.Lerp(_minScale, _maxScale, (Time.time - startTime)/_timeToScale) :
                    Vector3.Lerp(_maxScale, _minScale, (Time.time - startTime)/_timeToScale); 
                yield return 0;
            }
        }

        void SwitchParticles(bool on)
        {
            // When hiding, the list is rebuilt only if it is unset or every cached object is still
            // active. GetComponentsInChildren skips inactive objects, so systems that are already
            // hidden stay in the old list and the next Grow shows them again.
            if (!on && (_particlesToEnable == null || _particlesToEnable.All(ps => ps.gameObject.activeSelf)))
            {
                _particlesToEnable = GetComponentsInChildren<ParticleSystem>().ToArray();    
            }
            else if (_particlesToEnable == null || _particlesToEnable.Length == 0)
            {
                _particlesToEnable = new ParticleSystem[0];
            }
			
			_particlesToEnable.ForEach(ps => ps.gameObject.SetActive(on));
        }
    }
}
