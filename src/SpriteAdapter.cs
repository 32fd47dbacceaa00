/*
 * Gives one sprite and sorting-order interface over a GameObject that has either a UI Image or a
 * SpriteRenderer, with Image taking priority when both are present.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Sprite adapter.
/// And layer...
/// </summary>
public class SpriteAdapter
{
	private Image _image;
	private SpriteRenderer _renderer;
	public GameObject gameObject;

	public SpriteAdapter(GameObject source)
	{
		if (source.GetComponent<Image>() != null)
		{
			_image = source.GetComponent<Image>();
			_renderer = null;
		}
		else if (source.GetComponent<SpriteRenderer>())
		{
			_renderer = source.GetComponent<SpriteRenderer>();
			_image = null;
		}
		else
		{
			// With neither component, the sprite getter returns null, its setter does nothing and
			// layer returns 0.
			Debug.LogError("Adapter error!!!");
		}
		gameObject = source;
	}
	
	public Sprite sprite
	{
		get
		{
			if (_image != null)
			{
				return _image.sprite;
			}
			else if (_renderer != null)
			{
				return _renderer.sprite;
			}

			return null;
		}
		
		set
		{
			if (_image != null)
			{
				_image.sprite = value;
			}
			else if (_renderer != null)
			{
				_renderer.sprite = value;
			}
		}
	}

	public int layer
	{
		get
		{
			if (_image != null)
			{
				// For an Image, the order comes from the nearest Canvas on the object or its
				// parents.
				return gameObject.GetComponentInParent<Canvas>().sortingOrder;
			}
			else if (_renderer != null)
			{
				return gameObject.GetComponent<SpriteRenderer>().sortingOrder;
			}
			return 0;
		}
		set
		{}
	}
}
