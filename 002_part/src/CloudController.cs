using UnityEngine;

/// <summary>
/// Skrypt zarządzający emiterem służącym do szybkiego tworzenia "obłoczków" chmurek.
/// </summary>
[RequireComponent(typeof(ParticleEmitter))]
public class CloudController : MonoBehaviour {

	/// <summary>
	/// Do podglądu.
	/// </summary>
	[SerializeField] private ParticleEmitter _emitter;

	/// <summary>
	/// Ostatnia pozycja "obłoczka" chmurek.
	/// </summary>
	public Vector3 lastPosition = Vector3.zero;

	//---

	/// <summary>
	/// Rysowanie do podglądu.
	/// </summary>
	private void OnDrawGizmos () {

		#region Powinno zatrzymać instancjonowanie podczas gdy "zaczyna się grać"
		// While playing, the emitter is left alone so gizmo drawing does not re-emit particles
		// every frame.
		if (Application.isPlaying) {
			return;
		}
		#endregion

		#region Reinstancjonowanie
		// Re-emission runs only after the object has moved, so the preview is rebuilt once per
		// move rather than on every gizmo redraw.
		if (lastPosition != transform.position) {
			if (!_emitter) {
				// The first pass after a move only caches the emitter; lastPosition stays stale,
				// so the next redraw clears and emits.
				_emitter = gameObject.particleEmitter;
			} else {
				_emitter.ClearParticles();
				_emitter.Emit();
				lastPosition = transform.position;
			}
		}
		#endregion

	}

}
