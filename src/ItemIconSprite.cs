using UnityEngine;

public class ItemIconSprite : MonoBehaviour {
	
	[SerializeField]
	private ItemList Type;

	[SerializeField]
	private float IconWidth = 100;
	[SerializeField]
	private float IconHeight = 100;
	
	private exSprite sprite;
	private exAtlas atlas;
	private int baseIndex;
	
	private void _SetupSprite() {
		// Lazy setup lets SetSprite run before Start.
		if (sprite != null) {
			return;
		}
		sprite = GetComponent<exSprite>();
		atlas = sprite.atlas;
		baseIndex = atlas.GetIndexByName("Item000") ;
	}
	
	private void Start() {
		_SetupSprite();
		SetSprite(Type);
	}
	
	private void _SetSpriteScale() {
		// Fits the sprite inside the box while keeping its aspect ratio; for example, a 200x50
		// sprite in 100x100 gets scale 0.5.
		float scale = Mathf.Min( IconWidth / sprite.width, IconHeight / sprite.height );
        sprite.scale = new Vector2(scale, scale);
	}

    private void _SetSpriteImage(ItemList type) {
        int index = baseIndex + (int)type;

        // The image is set before scaling because the scale reads the new sprite's size.
        sprite.SetSprite(atlas, index, false);

        GameController.ColorVariationDeco(type, sprite);
    }
	
    /// <summary>
    /// A given iconScale replaces the box size for later calls too.
    /// </summary>
    public void SetSprite(ItemList type, Vector2? iconScale = null ) {
		_SetupSprite();
		Type = type;
		_SetSpriteImage(type);
		if (iconScale.HasValue) {
			IconWidth = iconScale.Value.x;
			IconHeight = iconScale.Value.y;
		}
		_SetSpriteScale();
	}
	
}
