/*
 * A collectible star that spins while eatable. When the player enters it, it emits particles,
 * plays a sound, calls eatStar, hides both renderers and its collider, and passes its rounded
 * position to sendCrash. setEatable swaps its texture and stops the spin, and reset makes it
 * eatable and visible again. relocateBegin and relocateEnd move its sphere collider around a map
 * turn.
 */
using UnityEngine;

public class Star : Block {
    public Texture onTexture;
    public Texture offTexture;

    private GameObject effectObject; // 파티클 오브젝트

    private Renderer starRenderer; // 별 렌더러

    private int effectLevel;    // 파티클 수준..
    private int rotateAnimation = 0;    // 회전애니메이션 

    private bool eatable;   // 먹을수있는지

	// Use this for initialization
	void Start () {
        this.init();

        this.rotateAnimation = 0;

        this.gameObject.AddComponent<AudioSource>();

        this.audio.clip = (AudioClip) Resources.Load("Sounds/star");
        this.audio.pitch = 1.5f;

        // The visible star is the first child; its renderer is spun and toggled apart from this
        // object's own renderer.
        this.starRenderer = this.transform.GetChild(0).renderer;
        if (this.onTexture != null) {
            this.starRenderer.sharedMaterial.mainTexture = this.onTexture;
        }

        // 오브젝트 바인딩
        this.effectObject = (GameObject) Instantiate(Resources.Load("Prefabs/Effect/Particle"));

        this.effectObject.transform.parent = this.transform;
        this.effectObject.particleSystem.renderer.material.mainTexture = (Texture)(Texture2D) Resources.Load("Textures/Effect/star");

        this.eatable = true;
	}


    void Update() {
        if (this.eatable) {
            // Spins 3 degrees a frame about Y while tilted 90 about Z; a star that is not eatable
            // stays at a fixed angle.
            this.rotateAnimation += 3;
            if (360 <= this.rotateAnimation) {
                this.rotateAnimation = 0;
            }
            this.starRenderer.transform.eulerAngles = new Vector3(0, -1f * this.rotateAnimation, 90);
        } else {
            this.starRenderer.transform.eulerAngles = new Vector3(0, 0f, 90);
        }
    }

    public override void clear() {
        base.clear();
        this.onTexture = null;
        this.offTexture = null;
    }

    public override void reset() {
        base.reset();
        
        this.renderer.enabled = this.starRenderer.enabled = true;

        this.collider.enabled = true;

        this.eatable = true;
    }

    void OnTriggerEnter(Collider other) {
        if (this.eatable && other.tag.Equals("Player")) {
            // The burst is twice GameManager's EffectLevel, e.g. level 3 emits 6 particles, placed
            // at the star's X and Y at Z -10.
            this.effectObject.particleSystem.Emit(GameManager.instance.EffectLevel * 2);
            this.effectObject.transform.position = new Vector3(this.transform.position.x, this.transform.position.y, -10);
            this.audio.Play();
            GameManager.instance.eatStar();

            this.renderer.enabled = this.starRenderer.enabled = false;

            this.collider.enabled = false;
            // The collider is off before sendCrash, so the pickup fires once until reset.
            this.sendCrash(Mathf.RoundToInt(this.transform.position.x), Mathf.RoundToInt(this.transform.position.y), Mathf.RoundToInt(this.transform.position.z));
        }
    }


    public override void relocateBegin(bool enable) {
        SphereCollider boxCollider = this.GetComponentInChildren<SphereCollider>();
        // 센터로 이동
        boxCollider.center = new Vector3(0, 0, 0);
        this.collider.enabled = enable;
    }

    public override void relocateEnd(bool enable) {
        this.collider.enabled = enable;

        SphereCollider boxCollider = this.GetComponentInChildren<SphereCollider>();

        // Projects the collider center onto world Z=0 and stores it back in local space, so the
        // pickup sphere lies on that plane after a map turn.
        Vector3 pWorldPos = boxCollider.transform.TransformPoint(boxCollider.center);
        Vector3 targetWorldPos = new Vector3(pWorldPos.x, pWorldPos.y, 0);
        targetWorldPos = boxCollider.transform.InverseTransformPoint(targetWorldPos);
        boxCollider.center = targetWorldPos;
    }


    /**
     * 먹을수 있게 설정
     * */
    public void setEatable(bool flag) {
        // Turning eatable off also blocks pickup in OnTriggerEnter; the collider and renderers are
        // left unchanged.
        this.eatable = flag;
        if (this.eatable) {
            this.starRenderer.sharedMaterial.mainTexture = this.onTexture;
        } else {
            this.starRenderer.sharedMaterial.mainTexture = this.offTexture;
        }
    }
}
