// A small working replacement for the I2 Localization library, written from the game's calls: the component that shows a term on its text.
using TMPro;
using UnityEngine;

namespace I2.Loc
{
    public class Localize : MonoBehaviour
    {
        private string term;

        /// <summary>
        /// Keeps the term and shows its translation in the current language (the term itself where
        /// there is none). A language change later translates it again.
        /// </summary>
        public void SetTerm(string term)
        {
            this.term = term;
            if (!LocalizationManager.localizes.Contains(this))
                LocalizationManager.localizes.Add(this);
            OnLocalize();
        }

        internal void OnLocalize()
        {
            GetComponent<TextMeshProUGUI>().text = LocalizationManager.GetTranslation(term);
        }
    }
}
