/*
 * Shows an in-app purchase offer: Init keeps the product, fills title and description from
 * localization with built-in English fallbacks, shows the product's localized price, may tint the
 * background, then activates the panel. Purchase and Restore hand off to the plugin's iapManager,
 * and closing destroys the panel.
 */
using UnityEngine;
using UnityEngine.UI;

namespace BrivaRex.IAP
{
    public class IAP : MonoBehaviour
    {
        public GameObject info;
        public GameObject restore;
        public GameObject background;
        public GameObject loading;
        public Text purchase;
        public Text title;
        public Text description;
        private IAPProductInfo product;
        public Color[] colors;

        public void DestroyIAP()
        {
            
            Destroy(gameObject);
        }

        public void Init(IAPProductInfo product)
        {
            this.product = product;
            title.text = PluginManager.Instance.localization.GetText("unlock_title", "Unlock all the rooms of Monster House");
            description.text = PluginManager.Instance.localization.GetText("unlock_description", "Explore the entire house");
            purchase.text = product.LocalizedPrice;
            // An empty colors array leaves the background as it is; Random.Range with int bounds
            // excludes the top, so three colors pick index 0, 1 or 2.
            if (colors.Length != 0)
            {
                background.GetComponent<Image>().color = colors[Random.Range(0, colors.Length)];
            }
            
            gameObject.SetActive(true);
        }

        public void CloseButtonPressed()
        {
            DestroyIAP();
        }
        
        public void Purchase()
        {
            PluginManager.Instance.iapManager.Purchase(product);
        }

        public void Restore()
        {
            PluginManager.Instance.iapManager.Restore();
        }
    }
}
