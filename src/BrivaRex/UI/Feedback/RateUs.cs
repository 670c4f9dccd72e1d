using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace BrivaRex.UI.Feedback
{
    public class RateUs : MonoBehaviour
    {
        [SerializeField] private Image[] stars;
        [SerializeField] private Sprite hollowStar;
        [SerializeField] private Sprite ratedStar;
        [SerializeField] private Button feedback;
        [SerializeField] private Button submit;
        [SerializeField] private TextMeshProUGUI title;
        [SerializeField] private TextMeshProUGUI tapText;
        private bool alreadyEnabled = false;
        private int starsGiven = 0;
        private TextMeshProUGUI feedbackText;
        private TextMeshProUGUI submitText;

        private System.Action<bool> handler;

        Color enabledColor = new Color(29f /255, 132f / 255, 83f / 255, 255f / 255);

        public void Star(int index)
        {
            if (stars.Length == 0 || index >= stars.Length)
                return;

            EnableButtons();

            starsGiven = index + 1;

            for (int i = 0; i < stars.Length; i++)
            {
                if (i <= index)
                    stars[i].sprite = ratedStar;
                else
                    stars[i].sprite = hollowStar;
            }
        }

        private void EnableButtons()
        {
            if (alreadyEnabled)
                return;

            feedback.enabled = true;
            feedbackText.color = enabledColor;
            submit.enabled = true;
            submitText.color = enabledColor;
            alreadyEnabled = true;
        }

        public void Feedback()
        {
            Debug.Log("feedback called");
#if UNITY_ANDROID
            PluginManager.Instance.ui.ShowFeedbackDialog();
#endif
            handler?.Invoke(false);
            Destroy(gameObject);
        }

        public void Submit()
        {
            Debug.Log("submit called starsGiven = " + starsGiven);
            if (starsGiven > 3)
            {
                Rate();
                Destroy(gameObject);
                return;
            }
            handler?.Invoke(false);
            Destroy(gameObject);
        }

        public void Background()
        {
            Debug.Log("background called");
            Destroy(gameObject);
        }

        private void Rate()
        {
            Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.kidsgame");
            handler?.Invoke(true);
        }

        public void SetButtonText(string title, string tapText, string feedbackText, string submitText, System.Action<bool> handler)
        {
            this.handler = handler;
            this.feedbackText = feedback.GetComponentInChildren<TextMeshProUGUI>();
            this.feedbackText.text = feedbackText; 
            this.submitText = submit.GetComponentInChildren<TextMeshProUGUI>();
            this.submitText.text = submitText;
            this.title.text = title;
            this.tapText.text = tapText;
        }
    }
}
