/*
 * Shows and hides a busy indicator made of a spinning image, a dimmed background and a particle
 * effect. StartIndicator plays the particles after the delay, fades both images in and starts a
 * rotation that keeps running; EndIndicator stops the particles and fades the images out from
 * their current level, then after a second hides the particles and stops the rotation.
 */
using UnityEngine;
using PRITALIX;

public class MUWWWIndicator : MonoBehaviour {

	[SerializeField]
	private UnityEngine.UI.Image _background;

	[SerializeField]
	private ParticleSystem _particle;
	
	[SerializeField]
	private UnityEngine.UI.Image _indicator;

	private UUUpdate _fadeUpdate;
	private UUUpdate _rotateUpdate;

	public void StartIndicator( float delay ) {
        
		// Stopping both updates first lets the indicator be restarted while a previous start or
		// end animation is still running.
		UUUpdate.Stop( _fadeUpdate );
		UUUpdate.Stop( _rotateUpdate );

        _indicator.gameObject.SetActive(true);
        _background.gameObject.SetActive(true);
        _particle.gameObject.SetActive(true);

        _fadeUpdate = UUUpdateQueues.New(new System.Collections.Generic.List<UUUpdate>() {
            UUUpdateWait.New( delay, finished => {

                if( finished ) {
                   _particle.Play();
				}
			}),

			UUAnimation.NewLinear(0.5f, d => {
                // Full fade-in gives the indicator alpha 0.5 and the background 0.125.
                _indicator.SetAlpha( d * 0.5f );
                _background.SetAlpha( d * 0.125f );
            })
		});

        _rotateUpdate = UUUpdateAction.New(dt => {
                    // Turns 180 degrees per second around Z, scaled by frame time.
                    _indicator.transform.AddLocalEulerAngleZ( -dt * 180.0f );
                    return true;
        });

        this.Loop(_fadeUpdate, true);
        this.Loop(_rotateUpdate, true);
	}
	
	public void EndIndicator() {
        UUUpdate.Stop(_fadeUpdate);

        // NOTE: パーティクルの再生を止める
        _particle.Stop();

		Color c = _indicator.color;
		// The indicator's alpha is half the fade-in progress, so doubling it recovers that
		// progress; e.g. stopped at alpha 0.25, a is 0.5 and the images fade from 0.25 and 0.0625
		// down to 0.
		float a = c.a * 2f;
		
		_fadeUpdate = UUUpdates.New(new System.Collections.Generic.List<UUUpdate>() {
			UUAnimation.NewLinear(0.5f, d => {

                _indicator.SetAlpha( Mathf.Lerp( a, 0f, d ) * 0.5f);
                _background.SetAlpha( Mathf.Lerp( a, 0f, d ) * 0.125f);
            }, finished => {

                if( finished ) {
                    _indicator.gameObject.SetActive(false);
                    _background.gameObject.SetActive(false);

					_fadeUpdate = null;
                }
            }),

            UUUpdateWait.New(1f, finished => {

                if( finished ) {
                    _particle.gameObject.SetActive(false);
					UUUpdate.Stop( ref _rotateUpdate );
				}
			})
            

        });

        this.Loop(_fadeUpdate, true);
        
	}
}
