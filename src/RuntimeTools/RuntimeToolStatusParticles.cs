/*
 * Debug panel with one button per status that spawns that status's particle effects on the
 * character, plus a button that stops and forgets them all. Status infos are loaded once. The
 * character view is looked up again whenever it is missing, and each lookup starts a fresh status
 * map. A status already in the map is not spawned twice.
 */
using System.Collections.Generic;
using System.Linq;
using Vellatix;

using GameObject = UnityEngine.GameObject;

using Vellatix.Duels;

public class RuntimeToolStatusParticles : RuntimeToolCharacterBased {
	/// <summary>
	/// Active statuses and the particles spawned for each, kept so they can be stopped later.
	/// </summary>
	Dictionary<StatusInfo, List<Particles>> _statuses;
	StatusInfo[] _statusInfos;
	CharacterView _characterView;
	
	public override void Show ()
	{
		if (_statusInfos == null) {
			_statusInfos = DB.GetItems<StatusInfo>().ToArray();
		} // if 
		
		if (_statuses == null) {
			_statuses = new Dictionary<StatusInfo, List<Particles>>();
		} // if 
		
		if (_statusInfos != null) {
			// Unity's null check also holds once the view has been destroyed, so a new scene's
			// character is picked up; the particles recorded for the old view are dropped along
			// with the map.
			if (_characterView == null) {
				_statuses = new Dictionary<StatusInfo, List<Particles>>();
				_characterView = GetCharacterView();
			}
			ArrayUtils.ForEach (_statusInfos
			                    , s => {
				
				if (Button(s.name)) {
					if (!Enumerable.Contains<StatusInfo>(_statuses.Keys, s)) {
						
						ParticlesInfo pInfo = DBUtils.Load<ParticlesInfo>(s, "Particles");
						List<Particles> particles = new List<Particles>();
						
						ArrayUtils.ForEach(pInfo.particlesPoints, p => {
							// Each particle point is set up against the character root and the
							// transform of its first child Animator.
							particles.Add(p.Setup (_characterView.transform, _characterView.GetComponentInChildren<UnityEngine.Animator>().transform));
						});
						
						ArrayUtils.AddOrSet(_statuses, s, particles);

					}
				}
			});	
			
			if (Button ("Remove all statuses")) {
				
				ArrayUtils.ForEach(_statuses.Keys, (info) => {
					_statuses[info].ForEach (p => {
						p.StopParticles();
					});
				});
				// Cleared after stopping so the same statuses can be spawned again.
				_statuses.Clear();
			}
		}


	} // Show override
	
	

	
} // class RuntimeToolStatusParticles
