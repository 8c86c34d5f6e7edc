/*
 * Shows one store product at a time under a snap-scrolling carousel and buys it. The centered
 * item's sibling index selects the matching entry in Purchaser.Products. Setup shows a loading
 * indicator until the purchase system is initialized, then fills in the title, description and
 * price. Initialize is private but is reachable by Purchaser's SendMessage("Initialize") when both
 * sit on one GameObject, as Purchase's GetComponent call expects.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using System;

public class IAPPanel : MonoBehaviour
{
    private Product SelectedProduct;

    private SnapScrollRect snapScrollRect;

    void Awake()
    {
        snapScrollRect = GetComponentInChildren<SnapScrollRect>();
    }

    void Start()
    {
        snapScrollRect.Snap(0);
        Setup();
    }

    void OnEnable()
    {
        snapScrollRect.ItemCentered += OnItemCentered;

		Initialize();
    }

    void OnDisable()
    {
        snapScrollRect.ItemCentered -= OnItemCentered;
    }

    private void OnItemCentered(GameObject item)
    {
        // Assumes the carousel children are in the same order as the store's product array.
        SelectedProduct = Purchaser.Products[item.transform.GetSiblingIndex()];
        Setup();
    }

    private void Initialize()
    {
        if (Purchaser.IsInitialized())
        {
            SelectedProduct = Purchaser.Products[0];
            Setup();
        }
    }

    private void Setup()
    {
        if (Purchaser.IsInitialized())
        {
            transform.Find("Strip2/Loading").gameObject.SetActive(false);
            transform.Find("Products").gameObject.SetActive(true);

            // Removes the "(Axe'n'Slash)" text from the store title and trims the leftover spaces.
            transform.Find("Products/Title").GetComponent<Text>().text = SelectedProduct.metadata.localizedTitle.Replace("(Axe'n'Slash)", string.Empty).Trim();
            transform.Find("Products/Description").GetComponent<Text>().text = SelectedProduct.metadata.localizedDescription;
            // The purchase button only appears when the store reports the product as buyable.
            transform.Find("Products/Purchase").gameObject.SetActive(SelectedProduct.availableToPurchase);
            transform.Find("Products/Purchase/Text").GetComponentInChildren<Text>().text = SelectedProduct.metadata.localizedPriceString;
        }
        else
        {
            transform.Find("Strip2/Loading").gameObject.SetActive(true);
            transform.Find("Products").gameObject.SetActive(false);
        }
    }

    public void Purchase()
    {
        GetComponent<Purchaser>().PurchaseProduct(SelectedProduct.definition.id);
    }
}
