/*
 * Layers music by square count: while RootController has made n squares, layers 0 to n-1 play and
 * the rest stay silent. Update adds one size entry and one fade entry per new square, and starts a
 * coroutine that raises that layer's fade value by m_FadeInSpeed every 0.1 seconds until it
 * reaches 1. ManageCurrentSquare stores the live square's side in the newest layer, and a bigger
 * square shifts that layer from the chip track to the instrument track.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MusicManager : MonoBehaviour
{
    public List<AudioSource> ChipMusics = new List<AudioSource>();
    public List<AudioSource> InstruMusics = new List<AudioSource>();

    private List<float> SquareSizes = new List<float>();
    private List<float> MusicFadeInValues = new List<float>();
    private RootController m_Controller;
    private int m_SquareNumber;
    public float m_FadeInSpeed;

    void Start()
    {
        m_Controller = GameObject.Find("Root").GetComponent<RootController>();
    }

    void Update()
    {
        m_SquareNumber = m_Controller.m_SquareNumber;

        if (SquareSizes.Count < m_SquareNumber)
        {
            SquareSizes.Add(0);
            MusicFadeInValues.Add(0);
            // Each coroutine fades the layer that was last when it started.
            StartCoroutine("MusicFadeIn");
        }

        for (int i = 0; i < ChipMusics.Count; i++)
        {
            if (m_SquareNumber <= i)
            {
                ChipMusics[i].volume = 0;
                InstruMusics[i].volume = 0;
            }
            else
            {
                // For example, size 4 at full fade gives an instrument volume of 4 / 10 = 0.4 and
                // a chip volume of 0.6. Sizes of 10 or more play the instrument track only.
                InstruMusics[i].volume = Mathf.Clamp(SquareSizes[i], 0, 10) / 10 * MusicFadeInValues[i];
                ChipMusics[i].volume = (1 - InstruMusics[i].volume) * MusicFadeInValues[i];
            }

        }
    }

    public void ManageCurrentSquare(float _Size)
    {
        // Waits until the newest square has its layer, so the previous layer keeps its size.
        if (SquareSizes.Count == m_Controller.m_SquareNumber)
        {
            SquareSizes[SquareSizes.Count - 1] = _Size;
        }
    }

    private IEnumerator MusicFadeIn()
    {
        int layer = SquareSizes.Count - 1;
        while (MusicFadeInValues[layer] < 1)
        {
            yield return new WaitForSeconds(0.1f);
            MusicFadeInValues[layer] += m_FadeInSpeed;
        }
    }



}
