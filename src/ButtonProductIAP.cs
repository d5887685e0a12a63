/*
 * Fills a store item button's three text meshes once, in Awake. It picks the font by app language,
 * shows the configured in-app product's price, and replaces the integer typed into the quantity
 * label with the localized text returned by Configuration. Fonts are set before any text is
 * written.
 */
using System;
using UnityEngine;
public class ButtonProductIAP : MonoBehaviour {

    /// <summary>
    /// The language code "ru" selects the Russian font from the prefabs list, and any other code
    /// gets the normal font. Each label's renderer material is set to that font's material too,
    /// since a TextMesh draws its glyphs from its material's texture.
    /// </summary>
    private void UpdateFontByLanguage()
    {
        if (BxAds.GetInstance().GetApplicationLanguaje() == "ru")
        {
            _priceLabel.font = Game.Instance.getPrefabsList().RussianFont;
            _titleLabel.font = Game.Instance.getPrefabsList().RussianFont;
            _quantityLabel.font = Game.Instance.getPrefabsList().RussianFont;

            _priceLabel.renderer.material = Game.Instance.getPrefabsList().RussianFont.material;
            _titleLabel.renderer.material = Game.Instance.getPrefabsList().RussianFont.material;
            _quantityLabel.renderer.material = Game.Instance.getPrefabsList().RussianFont.material;
        }
        else
        {
            _priceLabel.font = Game.Instance.getPrefabsList().NormalFont;
            _titleLabel.font = Game.Instance.getPrefabsList().NormalFont;
            _quantityLabel.font = Game.Instance.getPrefabsList().NormalFont;

            _priceLabel.renderer.material = Game.Instance.getPrefabsList().NormalFont.material;
            _titleLabel.renderer.material = Game.Instance.getPrefabsList().NormalFont.material;
            _quantityLabel.renderer.material = Game.Instance.getPrefabsList().NormalFont.material;
        }
    }

    [SerializeField]
    private string _productId;
    [SerializeField]
    private TextMesh _priceLabel;
    [SerializeField]
    private TextMesh _titleLabel;
    [SerializeField]
    private TextMesh _quantityLabel;

    // Use this for initialization
    void Awake()
    {
        UpdateFontByLanguage();

        ProductOpenIAB product = MyStore.Instance.FindProductIAP(_productId);
        // A product missing from the store, or one without fetched details, shows "--" instead of
        // a price.
        if (product != null && product.details != null)
            _priceLabel.text = product.details.Price;
        else
            _priceLabel.text = "--";

        // Precondition: the label's own text in the prefab must be a plain integer such as "100",
        // or Int32.Parse throws. That number is then replaced by the localized text.
        _quantityLabel.text = Configuration.Instance.GetPointLanguage(System.Int32.Parse(_quantityLabel.text));
	}
}
