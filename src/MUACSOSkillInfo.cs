/*
 * Floating skill text made of a plain label and an additively shaded copy, both showing the same
 * text and colour. Play shows the object and runs updates on scene time. An ease-out over 1 moves
 * it from 60 up to 200 up and 40 left of the start point while scaling from 0.5 to 2.5. A queue
 * fades the text in over 0.3, holds it for 0.4 and fades it out over 0.3. When the updates finish,
 * it hides itself and calls completion.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MUACSOSkillInfo : MUACStageObject
{
    [SerializeField]
    private Text _info;
    [SerializeField]
    private Text _infoFx;

    protected override void Awake()
    {
        base.Awake();
        gameObject.SetActive(false);
        // The copy label uses an additive particle shader, drawn over the plain label with the
        // same text.
        _infoFx.material.shader = MUShader.MobileParticlesAdditive;
    }

    public void Play(string text, Color color, Vector3 startPosition, Action completion)
    {
        gameObject.SetActive(true);
        // Alpha starts at 0 so the text is invisible until the fade-in.
        color.a = 0;
        _info.text = text;
        _info.color = color;
        _infoFx.text = text;
        _infoFx.color = color;
        // The z value is flattened so the movement stays in the x-y plane.
        startPosition.z = 0;
        var sp = startPosition + new Vector3(0, 60, 0);
        var ep = startPosition + new Vector3(-40, 200, 0);
        this.FixedLoop(UUUpdates.New(
            new List<UUUpdate>()
            {
                UUAnimation.NewEaseOut(
                    1,
                    (d) =>
                    {
                        transform.position = Vector3.Lerp(sp, ep, d);
                        // Scale grows from 0.5 at d 0 to 2.5 at d 1.
                        transform.SetLocalScaleXY(0.5f + d * 2);
                    }),
                UUUpdateQueues.New(
                    new List<UUUpdate>()
                    {
                        UUAnimation.NewLinear(
                            0.3f,
                                                (d) =>
                        {
                            _info.SetAlpha(d);
                            _infoFx.SetAlpha(d);
                        }),
                        UUUpdateWait.New(0.4f),
                        UUAnimation.NewLinear(
                            0.3f,
                                                (d) =>
                        {
                            _info.SetAlpha(1 - d);
                            _infoFx.SetAlpha(1 - d);
                        })
                    })
            },
            (finished) =>
            {
                gameObject.SetActive(false);
                // completion is called without a null check, so callers must pass one.
                completion();
            }), MUACScene.timeObject);
    }
}
