using UnityEngine;

/// <summary>
/// Pooled floating text of ParticlesManager; Init once, then it stays hidden until used.
/// </summary>
public class ParticlesText : MonoBehaviour
{
    private TextMesh textMesh;

    public void Init()
    {
        textMesh = GetComponent<TextMesh>();
    }

    public void Hide()
    {
        textMesh.text = string.Empty;
        gameObject.SetActive(false);
    }
}
