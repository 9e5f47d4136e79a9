/*
 * Exposes inspector fields for skinned mesh renderers, a material and an animator.
 */
using UnityEngine;
using System.Collections.Generic;

public class LockedEffect : MonoBehaviour {

	public List<SkinnedMeshRenderer> m_elementsToHide;
	public Material m_lockedMaterial;
	public Animator m_animator;

	void Start () {
	}
	
}
