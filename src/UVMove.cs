/*
 * Each frame, shifts the renderer's main texture offset by speed per second.
 */
using UnityEngine;

public class UVMove : MonoBehaviour {
	public Vector2 speed = new Vector2();
	Renderer render;
	Vector2 offset = new Vector2();
	void Start () {
		render = GetComponent<Renderer>();
	}
	
	void Update () {
		// Smoothed frame time keeps the scroll steady when frame times jitter.
		offset += speed * Time.smoothDeltaTime;
		render.material.mainTextureOffset = offset ;
	}
}
