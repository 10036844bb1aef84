/*
 * Swaps the particle system renderer's material for the one at the given index in Materials.
 */
using UnityEngine;

public class ChangeParticleMaterial : MonoBehaviour {

	public Material[] Materials;

	public void ChangeMaterial (int index) {
		particleSystem.renderer.material = Materials[index];
	}
}
