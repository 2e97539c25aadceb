using System.IO;
using System.Xml.Serialization;
using UnityEngine;

public class LanguageManager : MonoBehaviour
{
  TranslatedText[] texts;
  void Awake()
  {
   
  }
  // Start is called before the first frame update
  void Start()
  {
    // Only objects active when Start runs are collected. TranslatedText objects created later are
    // not listed.
    texts = GameObject.FindObjectsOfType<TranslatedText>() as TranslatedText[];
  }

  void LoadXML()
  {
    XmlSerializer serializer = new XmlSerializer(typeof(object));
    using (StreamReader reader = new StreamReader("Assets/Resources/langs.xml"))
    {
      // Call the Deserialize method to restore the object's state.
      serializer.Deserialize(reader);
      reader.Close();
    }
  }

  public void SetLanguage()
  {
  }
}
