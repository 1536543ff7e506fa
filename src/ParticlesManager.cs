/*
 * Plays pooled visual effects: coloured particle bursts, diamond flights and icon flights. Awake
 * registers the component as the static Instance and fills three pools by cloning a scene
 * template, with the template itself as entry 0. It then initialises and hides every entry. Each
 * Get method hands out entries round-robin, so once a pool is used up the next call reuses the
 * entry handed out longest ago. The particle methods replay a pooled ParticleSystem with a new
 * gradient; the diamond and sprite methods start one flight per entry taken.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ParticlesManager : MonoBehaviour {
    public static ParticlesManager Instance;

    public ParticleSystem[] particlesBuffer;
    public Camera particleCamera;
    public Camera mainCamera;
    public Canvas gameCanvas;
    public DiamondAnim firstDiamondAnim;
    private DiamondAnim[] diamondAnimBuffer;
    public ParticlesText firstParticlesText;
    private ParticlesText[] particlesTextBuffer;
    public Transform diamondsAnimTarget;
    public SpriteParticleAnim firstSpriteParticleAnim;
    private SpriteParticleAnim[] spriteParticleAnimBuffer;
    /// <summary>
    /// Where the icons of each SpriteType fly to (indexed by the type): the balances in the top bar,
    /// and their places on the boards that have no top bar.
    /// </summary>
    public Transform[] spriteAnimTargets;
    public Transform[] spriteAnimTarget_boardsWithoutTopBar;

    /// <summary>
    /// Pool sizes: asking for more than 60 diamond flights or 30 sprite flights in one call reuses
    /// entries already started in that same call.
    /// </summary>
    private int diamondAnimBufferLength = 60;
    private int particlesTextBufferLength = 10;
    private int spriteParticleAnimBufferLength = 30;

    /// <summary>
    /// Indices start at -1 so the first Get increments to slot 0.
    /// </summary>
    private int bufforIndex = -1;
    private int diamondAnimbufforIndex = -1;
    private int particlesTextIndex = -1;
    private int spriteParticleAnimIndex = -1;


    private void Awake() {
        Instance = this;

        // DIAMOND ANIMs
        diamondAnimBuffer = new DiamondAnim[diamondAnimBufferLength];
        for(int i=0; i<diamondAnimBufferLength; i++) {
            // Entry 0 is the scene template itself; the other entries are clones of its
            // GameObject.
            if(i==0) { // 0
                diamondAnimBuffer[i] = firstDiamondAnim;
            }
            else {
                diamondAnimBuffer[i] = Instantiate(firstDiamondAnim.gameObject).GetComponent<DiamondAnim>();
            }
            // Clones are created without a parent, so every entry, the template included, is
            // reparented under this manager.
            diamondAnimBuffer[i].transform.SetParent(transform);
        }

        // PARTICLES TEXT
        particlesTextBuffer = new ParticlesText[particlesTextBufferLength];
        for(int i=0; i<particlesTextBufferLength; i++) {
            if(i==0) { // 0
                particlesTextBuffer[i] = firstParticlesText;
            }
            else {
                particlesTextBuffer[i] = Instantiate(firstParticlesText.gameObject).GetComponent<ParticlesText>();
            }
            particlesTextBuffer[i].transform.SetParent(transform);
        }

        // SPRITE PARTICLE ANIMs
        spriteParticleAnimBuffer = new SpriteParticleAnim[spriteParticleAnimBufferLength];
        for(int i=0; i<spriteParticleAnimBufferLength; i++) {
            if(i==0) { // 0
                spriteParticleAnimBuffer[i] = firstSpriteParticleAnim;
            }
            else {
                spriteParticleAnimBuffer[i] = Instantiate(firstSpriteParticleAnim.gameObject).GetComponent<SpriteParticleAnim>();
            }
            spriteParticleAnimBuffer[i].transform.SetParent(transform);
        }

        // INITIATE
        for(int i=0; i<diamondAnimBufferLength; i++) {
            diamondAnimBuffer[i].Init();
            diamondAnimBuffer[i].Hide();
        }
        for(int i=0; i<particlesTextBufferLength; i++) {
            particlesTextBuffer[i].Init();
            particlesTextBuffer[i].Hide();
        }
        for(int i=0; i<spriteParticleAnimBufferLength; i++) {
            spriteParticleAnimBuffer[i].Init();
            spriteParticleAnimBuffer[i].Hide();
        }
    }


    private ParticleSystem GetParticles() {
        bufforIndex++;
        // Round-robin wrap: with a buffer of 4 systems the sequence is 0, 1, 2, 3, 0, 1 and so on.
        if(bufforIndex >= particlesBuffer.Length) {
            bufforIndex = 0;
        }
        return particlesBuffer[bufforIndex];
    }

    private DiamondAnim GetDiamondAnim() {
        diamondAnimbufforIndex++;
        if(diamondAnimbufforIndex >= diamondAnimBuffer.Length) {
            diamondAnimbufforIndex = 0;
        }
        return diamondAnimBuffer[diamondAnimbufforIndex];
    }

    private SpriteParticleAnim GetSpriteParticleAnim() {
        spriteParticleAnimIndex++;
        if(spriteParticleAnimIndex >= spriteParticleAnimBuffer.Length) {
            spriteParticleAnimIndex = 0;
        }
        return spriteParticleAnimBuffer[spriteParticleAnimIndex];
    }

    private ParticlesText GetParticlesText() {
        particlesTextIndex++;
        if(particlesTextIndex >= particlesTextBuffer.Length) {
            particlesTextIndex = 0;
        }
        return particlesTextBuffer[particlesTextIndex];
    }


    private void Update () {
        for(int i=0; i<particlesBuffer.Length; i++) {
            if(particlesBuffer[i].isPlaying) {
                break;
            }
        }
    }


    public void ShowParticles(Color targetColor, Vector3 position, int maxParticles = 100) {
        // Both Settings debug flags must be enabled, or the call does nothing.
        if(!Settings.Instance.debugEnabledEffects) {
            return;
        }
        if(!Settings.Instance.debugEnabledGUI) {
            return;
        }
    
        ParticleSystem particlesObject = GetParticles();
        // The system is stopped, moved, recoloured and only then played again, because it may
        // still be running from an earlier call.
        particlesObject.Stop();
        position.z = 1.0f;
        particlesObject.transform.position = position;

        float targetAlpha = targetColor.a;
        // Gradient: white at birth, reaching targetColor by 10% of each particle's lifetime, with
        // alpha fixed at targetColor.a throughout.
        Color midleColor = new Color(1, 1, 1, targetAlpha);

        ParticleSystem.ColorOverLifetimeModule colorModule = particlesObject.colorOverLifetime;
        colorModule.enabled = true;
        Gradient gradient = new Gradient();
        gradient.SetKeys(
            new GradientColorKey[] { new GradientColorKey(midleColor, 0.0f), new GradientColorKey(targetColor, 0.1f) },
            new GradientAlphaKey[] { new GradientAlphaKey(targetAlpha, 0.0f), new GradientAlphaKey(targetAlpha, 0.1f) }
        );
        colorModule.color = gradient;

        // Caps how many particles this system can have alive at once.
        particlesObject.maxParticles = maxParticles;
        particlesObject.Play();
    }


    public void ShowParticlesScreenPosition(Color targetColor, Vector3 screenPosition, int maxParticles = 100) {
        if(!Settings.Instance.debugEnabledEffects) {
            return;
        }
        if(!Settings.Instance.debugEnabledGUI) {
            return;
        }

        // ScreenToWorldPoint takes the screen z as distance from the particle camera; the
        // resulting world z is then forced to 1.
        screenPosition = particleCamera.ScreenToWorldPoint(screenPosition);

        ParticleSystem particlesObject = GetParticles();
        particlesObject.Stop();
        screenPosition.z = 1.0f;
        particlesObject.transform.position = screenPosition;

        float targetAlpha = targetColor.a;
        Color midleColor = new Color(1, 1, 1, targetAlpha);

        ParticleSystem.ColorOverLifetimeModule colorModule = particlesObject.colorOverLifetime;
        colorModule.enabled = true;
        Gradient gradient = new Gradient();
        gradient.SetKeys(
            new GradientColorKey[] { new GradientColorKey(midleColor, 0.0f), new GradientColorKey(targetColor, 0.1f) },
            new GradientAlphaKey[] { new GradientAlphaKey(targetAlpha, 0.0f), new GradientAlphaKey(targetAlpha, 0.1f) }
        );
        colorModule.color = gradient;

        particlesObject.maxParticles = maxParticles;
        particlesObject.Play();
    }


    public Vector3 MainWorldToCameraWorldPosition(Vector3 worldPos) {
        // Projects through the main camera to pixels and back out through the particle camera. The
        // screen z, which is distance from the main camera, is reused as depth for the particle
        // camera.
        return particleCamera.ScreenToWorldPoint(mainCamera.WorldToScreenPoint(worldPos));
    }


    public void ShowDiamondsAnim(Vector3 startPosition, int diamondsValue, bool playSound = true) {
        float depth = 1.0f;
        float counter = 0.0f;

        Vector3 endDiamondPosition = diamondsAnimTarget.position;
        // One flight per three diamonds, rounded down: 10 gives 3 flights, and 2 gives none,
        // though the sound still plays.
        for(int i=0, ilen=diamondsValue/3; i<ilen; i++) {
            // Each flight sits 0.01 further in z than the previous one, starting at 1.0; for 9
            // diamonds that is 1.00, 1.01 and 1.02.
            startPosition.z = depth+counter;
            endDiamondPosition.z = depth+counter;
            counter += 0.01f;
            DiamondAnim da = GetDiamondAnim();
            da.StartAnim(startPosition, endDiamondPosition);
        }
        // Volume scales with the amount: 50 diamonds gives 0.5, and 100 or more gives 1.
        float playSoundVolume = Mathf.Clamp01((diamondsValue * 0.01f));
        if(playSound) {
            StartCoroutine(PlayDiamondSoundCor(playSoundVolume));
        }
    }


    private IEnumerator PlayDiamondSoundCor(float volume) {
        // WaitForSeconds uses scaled time, so the sound is held back while Time.timeScale is 0.
        yield return new WaitForSeconds(0.55f);
        SoundManager.Instance.Play(SoundManager.Sound.diamondCounter, volume, false);
    }


    /// <summary>
    /// Same as the overload above, but flies toward a caller-given end instead of
    /// diamondsAnimTarget.
    /// </summary>
    public void ShowDiamondsAnim(Vector3 startPosition, Vector3 endPosition, int diamondsValue, bool playSound = true) {
        float depth = 1.0f;
        float counter = 0.0f;
        for(int i=0, ilen=diamondsValue/3; i<ilen; i++) {
            startPosition.z = depth+counter;
            endPosition.z = depth+counter;
            counter += 0.01f;
            DiamondAnim da = GetDiamondAnim();
            da.StartAnim(startPosition, endPosition);
        }
        float playSoundVolume = Mathf.Clamp01((diamondsValue * 0.01f));
        if(playSound) {
            StartCoroutine(PlayDiamondSoundCor(playSoundVolume));
        }
    }


    /// <summary>
    /// Flies amount icons of the type to the balance of that type.
    /// </summary>
    public void ShowSpriteParticleAnim(SpriteParticleAnim.SpriteType type, Vector3 startPosition, int amount) {
        // The enum's integer value indexes spriteAnimTargets, so the array needs an entry for
        // every SpriteType value passed in.
        ShowSpriteParticleAnim(type, startPosition, spriteAnimTargets[(int)type].position, amount);
    }

    public void ShowSpriteParticleAnim(SpriteParticleAnim.SpriteType type, Vector3 startPosition, Vector3 endPosition, int amount) {
        // One pooled sprite per unit of amount. Beyond 30, the pool wraps and restarts sprites
        // handed out earlier in this same call.
        for(int i=0; i<amount; i++) {
            SpriteParticleAnim anim = GetSpriteParticleAnim();
            anim.SetSprite(type);
            anim.StartAnim(startPosition, endPosition);
        }
    }
}
