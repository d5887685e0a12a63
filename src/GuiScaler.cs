/*
 * Places and fits GUI elements inside the orthographic view of the GUI camera. Each GuiComponent
 * gives a rectangle as fractions of the camera view and a pivot point. Scale moves the pivot
 * Transform to that point of the rectangle. It then measures the world bounds of the pivot's child
 * sprites, or of its colliders when there are no sprites, and changes the pivot's localScale so
 * the content fits the rectangle. Components marked shareScale skip the first pass; a second pass
 * gives them all one common factor. Scale runs on Start and again whenever debugScale is set.
 */
using UnityEngine;
using System.Collections.Generic;

public enum PivotPosition
{
	TopLeft,
	TopCenter,
	TopRight,
	MiddleLeft,
	MiddleCenter,
	MiddleRight,
	BottomLeft,
	BottomCenter,
	BottomRight
}

[System.Serializable]
public class RectDefinition
{
	/// <summary>
	/// Corners as fractions of the camera view, measured from its bottom-left: (0,0) is the
	/// bottom-left corner and (1,1) the top-right.
	/// </summary>
	public Vector2 min;
	public Vector2 max;	
}

[System.Serializable]
public class GuiComponent
{
	public Transform pivot;
	public bool scaleUp;
	public RectDefinition boundRect;
	public PivotPosition pivotPosition;
	public bool shareScale;
	public Color boundColor;
}

public class GuiScaler : MonoBehaviour
{
	public bool debugScale;
	[SerializeField]
	public List<GuiComponent> _guiComponents;
	[SerializeField]
	private Camera _guiCamera;
	[SerializeField]
	private bool sameScaleForAll;
	[SerializeField]
	public bool showGizmos;
	
	public List<GuiComponent> GuiComponents { get { return _guiComponents; } set { _guiComponents = value; } }
	
	/// <summary>
	/// Common factor for shareScale components. It is reset to 1 on every Scale call, so shared
	/// components can shrink or stay the same but never grow.
	/// </summary>
	private float minScaleFactor;

	// Use this for initialization
	void Start ()
	{	
		Scale();
	}

	void Update()
	{
		if (debugScale) 
		{
			// Cleared before scaling, so setting the flag triggers exactly one rerun.
			debugScale = false;
			Scale();
		}
	}

	public void Scale()
	{
		if (_guiCamera == null) 
		{			
			// Without an assigned camera, an active GameObject named "Gui Camera" is looked up;
			// the view size below is read from its orthographicSize.
			_guiCamera = GameObject.Find("Gui Camera").GetComponent<Camera>();
		}
		
		minScaleFactor = 1;
		
		// Half the visible world size: half-height is orthographicSize and half-width is that
		// times aspect. For example, size 5 and aspect 1.6 give (8, 5).
		Vector2 halfCameraBound = new Vector2(_guiCamera.orthographicSize * _guiCamera.aspect, _guiCamera.orthographicSize);
		
		// Bottom-left corner of the view in world space, the origin of every component rectangle.
		// With the camera at (0,0) and the example above, it is (-8,-5) and cameraBound is
		// (16,10).
		Vector2 guiCameraMin = (Vector2)_guiCamera.transform.position - halfCameraBound;
		Vector2 cameraBound = halfCameraBound * 2;
		
		if (_guiComponents != null)
		{
			foreach (GuiComponent guiComponent in _guiComponents)
			{		
				Rect componentBounds = new Rect();
				// Turns fractions into world sizes: with cameraBound (16,10), min (0.5,0) and max
				// (1,0.2) give a rectangle from (8,0) to (16,2) with center (12,1).
				componentBounds.min = Vector2.Scale(cameraBound, guiComponent.boundRect.min);
				componentBounds.max = Vector2.Scale(cameraBound, guiComponent.boundRect.max);
				
				Vector3 pivotPosition;
				
				// For the rectangle above, BottomRight gives guiCameraMin + (16,0), which is
				// (8,-5) in the world. MiddleCenter and any unlisted value use the center.
				switch (guiComponent.pivotPosition)
				{
				case PivotPosition.TopLeft:
					pivotPosition = guiCameraMin + new Vector2(componentBounds.min.x, componentBounds.max.y);
					break;
					
				case PivotPosition.TopCenter:
					pivotPosition = guiCameraMin + new Vector2(componentBounds.center.x, componentBounds.max.y);
					break;
					
				case PivotPosition.TopRight:
					pivotPosition = guiCameraMin + componentBounds.max;
					break;
					
				case PivotPosition.MiddleLeft:
					pivotPosition = guiCameraMin + new Vector2(componentBounds.min.x, componentBounds.center.y);
					break;
					
				case PivotPosition.MiddleRight:
					pivotPosition = guiCameraMin + new Vector2(componentBounds.max.x, componentBounds.center.y);
					break;
					
				case PivotPosition.BottomLeft:
					pivotPosition = guiCameraMin + componentBounds.min;
					break;
					
				case PivotPosition.BottomCenter:
					pivotPosition = guiCameraMin + new Vector2(componentBounds.center.x, componentBounds.min.y);
					break;
					
				case PivotPosition.BottomRight:
					pivotPosition = guiCameraMin + new Vector2(componentBounds.max.x, componentBounds.min.y);
					break;
				
				case PivotPosition.MiddleCenter:
				default:
					pivotPosition = guiCameraMin + componentBounds.center;
					break;
				}
				
				// Only x and y follow the view; the pivot keeps its own depth.
				pivotPosition.z = guiComponent.pivot.position.z;
				guiComponent.pivot.position = pivotPosition;

				SpriteRenderer[] renderers = guiComponent.pivot.GetComponentsInChildren<SpriteRenderer>(true);
				Bounds inside = new Bounds();
				// The first accepted bounds start the union. Starting from a default Bounds (zero
				// size at the origin) would pull the origin into the measured box.
				bool first = false;
				
				if (renderers.Length > 0)
				{
					for (int i=0; i<renderers.Length; i++)
					{
						if (!first)
						{
							// Sprites whose material name contains "DepthMask", or whose
							// GameObject is named "IgnoreForResize", are not measured but are
							// still scaled with the pivot.
							if (!renderers[i].material.name.Contains("DepthMask")  && !renderers[i].name.Equals("IgnoreForResize"))
							{		
								inside = renderers[i].bounds;
								first = true;
							}
						}
						else 
						{
							if (!renderers[i].material.name.Contains("DepthMask")  && !renderers[i].name.Equals("IgnoreForResize"))
							{		
								inside.Encapsulate(renderers[i].bounds);
							}
						}
					}
					
					// The smaller of the width and height ratios, so the content fits both ways: a
					// 4x4 box in an 8x2 rectangle gives min(2, 0.5) = 0.5.
					float spriteScale = Mathf.Min(componentBounds.size.x / inside.size.x, componentBounds.size.y / inside.size.y);
					
					if (guiComponent.shareScale)
					{
						minScaleFactor = Mathf.Min(minScaleFactor, spriteScale);
					} else if (guiComponent.scaleUp)
					{
						// scaleUp stretches each axis on its own so the content fills the
						// rectangle exactly. The 4x4 box above becomes x times 2 and y times 0.5.
						Vector3 scale = new Vector3(guiComponent.pivot.localScale.x * componentBounds.size.x / inside.size.x, guiComponent.pivot.localScale.y * componentBounds.size.y / inside.size.y, 1);
						scale.z = guiComponent.pivot.localScale.z;
						guiComponent.pivot.localScale = scale;
					} else if (spriteScale > 0 && spriteScale < 1)
					{
						// Otherwise scaling is uniform and only shrinks: a ratio of 1 or more
						// leaves the pivot unchanged, while 0.5 halves x and y.
						Vector3 scale = guiComponent.pivot.localScale * spriteScale;
						scale.z = guiComponent.pivot.localScale.z;
						guiComponent.pivot.localScale = scale;
					}				
				}
				else 
				{
					// Without sprite renderers, all colliders below the pivot are measured,
					// inactive ones included, with no name filtering.
					Collider[] colliders = guiComponent.pivot.GetComponentsInChildren<Collider>(true);
					
					for (int i=0; i<colliders.Length; i++)
					{
						if (!first)
						{
							inside = colliders[i].bounds;
							first = true;
						}
						else 
						{
							inside.Encapsulate(colliders[i].bounds);
						}
					}
					
					float spriteScale = Mathf.Min(componentBounds.size.x / inside.size.x, componentBounds.size.y / inside.size.y);
					
					if (guiComponent.shareScale)
					{
						minScaleFactor = Mathf.Min(minScaleFactor, spriteScale);
					} else if ((spriteScale > 0 && spriteScale < 1) || guiComponent.scaleUp)
					{
						// Unlike the sprite path, shrinking here is per axis, so the content ends
						// up exactly the size of the rectangle.
						Vector3 scale = new Vector3(guiComponent.pivot.localScale.x * componentBounds.size.x / inside.size.x, guiComponent.pivot.localScale.y * componentBounds.size.y / inside.size.y, 1);
						scale.z = guiComponent.pivot.localScale.z;
						guiComponent.pivot.localScale = scale;
					}
				}
			}
			
			if (minScaleFactor != float.PositiveInfinity)
			{
				foreach (GuiComponent guiComponent in _guiComponents)
				{
					if (guiComponent.shareScale)
					{
						// Every shared component gets the same multiplier, the smallest ratio
						// found or 1, so they keep their relative sizes; z is kept.
						Vector3 scale = guiComponent.pivot.localScale * minScaleFactor;
						scale.z = guiComponent.pivot.localScale.z;
						guiComponent.pivot.localScale = scale;
					}
				}
			}
		}
	}
}
