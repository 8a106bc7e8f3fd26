/*
 * Runs a fighter whose attacks and movement come from a list of equipment code strings and who
 * trades on a stock market panel. RefreshEquipment turns those codes into shot count, bomb power,
 * the chosen special and movement stats, which X, B, Y and the hover in ChildFixedUpdate then
 * read. Holding RB on the ground sets crouching; ChildUpdate then shows the market, where X buys,
 * B sells and Y opens the shop. Hits, this fighter's death and other fighters' deaths push ripples
 * into the market. Two nested AI units turn market, shop and target state into control desires.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
public class Jitsugyoka : MoveSet
{
	/// <summary>
	/// Find returns the first entry containing the upper-cased type, so one GUN, BMB, SPC or MNV
	/// entry is read per type even if several are present.
	/// </summary>
	public List<string> equipment = new List<string>();
	public GameObject arm0;
	public GameObject arm1;
	public List<JitsuRocketEffect> rockets;
	public JitsuStockMarket market;
	public JitsuShop shop;
	public ParticleSystem gunflash;
	private HopAround markethop;
	private bool initial_buy;
	public GameObject init_buy_obj;
	public GameObject open_market_obj;
	private ParticleSystem transform_effect;
	private float base_dash;
	private float base_rocketboost;
	/// <summary>
	/// Upward speed Boost gives; RefreshEquipment sets it from base_rocketboost times the MNV
	/// multiplier, e.g. MNV2 gives 20 * 1.4 = 28.
	/// </summary>
	private float rocketboost;
	/// <summary>
	/// Set to 0, 1 or 2 by the MNV code; the midair hover only runs when it is above zero, and it
	/// scales how much the stick tilts the hover force.
	/// </summary>
	private float fly;
	private float vy;
	/// <summary>
	/// Seconds of midair hover left; a midair jump sets it to boost_amt and touching ground clears
	/// it.
	/// </summary>
	private float boost;
	private float boost_amt = 3f;
	/// <summary>
	/// Seconds during which LateUpdate poses the arms along shootdirection.
	/// </summary>
	private float shooting;
	bool opened_market = false;
	/// <summary>
	/// True only while the RB coroutine runs on the ground; ChildUpdate and the market AI both read
	/// it to decide what the panels and inputs do.
	/// </summary>
	bool crouching;
	[HideInInspector]
	public bool showshop;
	private float shop_clicktimer;
	/// <summary>
	/// Cooldown so bullet hits move the market at most once every 0.3 seconds.
	/// </summary>
	private float infl_bullet;

	/// <summary>
	/// Seconds the title stays put after DisplayTitle before it slides off and fades.
	/// </summary>
	private float title_grace;
	public TextMesh title;
	/// <summary>
	/// The dash is scaled before base_dash is captured, so equipment multipliers work on the
	/// reduced dash. RefreshEquipment must run after the base values are set because it reads them;
	/// with no MNV entry its default branch replaces the midair multiplier of 0 with 0.7, and with
	/// no gun it replaces the X cooldown of 0.6 with 0.5 + 1 * 0.05 = 0.55.
	/// </summary>
	protected override void Init()
	{
		this.transform_effect = base.transform.Find("Transform Effect").GetComponent<ParticleSystem>();
		this.rb_override = true;
		this.RB_overrideMovement = true;
		this.markethop = this.market.GetComponent<HopAround>();
		this.mStats.midair_jump_multiplier = 0f;
		this.mStats.dash *= 0.7f;
		this.base_dash = this.mStats.dash;
		this.base_rocketboost = 20f;
		this.base_jump = this.mStats.jump * 0.65f;
		this.mStats.jump = this.base_jump;
		this.mStats.dash_acceleration *= 0.7f;
		this.mStats.maxFallSpeed *= 0.3f;
		this.mStats.canFastFall = false;
		this.X_cooldown = 0.6f;
		this.B_cooldown = 1f;
		this.Y_cooldown = 1f;
		this.RefreshEquipment();
		this.Y_overrideMovement = true;
		// Both panels start collapsed and only grow while crouching.
		this.market.transform.localScale = Vector3.zero;
		this.shop.transform.localScale = Vector3.zero;
		this.open_market_obj.SetActive (false);
	}
	private float base_jump = 1f;
	public void DoTransformEffect()
	{
		this.transform_effect.Play();
	}

	public override void InformAI()
	{
		// The market and shop unit is added first, then the unit that fires bombs and specials.
		this.fighter.ai.Add(new Jitsugyoka.AU_Jitsu(this , market , shop));
		this.fighter.ai.Add (new Jitsugyoka.AU_Jitsu_Abilities (this));
	}
	[System.Serializable]
	public class VO{
		public string typ;
		public AudioClip clip;
	}

	/// <summary>
	/// Lower-cases each entry before matching, so "bmb" is found in any letter case.
	/// </summary>
	public bool HasBomb(){
		for (int i = 0; i < this.equipment.Count; i++) {
			if (this.equipment [i].ToLower ().Contains ("bmb")) {
				return true;
			}
		}
		return false;
	}
	public bool HasSpecial(){
		for (int i = 0; i < this.equipment.Count; i++) {
			if (this.equipment [i].ToLower ().Contains ("spc")) {
				return true;
			}
		}
		return false;
	}

	public class AU_Jitsu_Abilities : AI_AbilityUnderstanding {
		Jitsugyoka jitsu;
		public AU_Jitsu_Abilities(Jitsugyoka _jitsu){
			this.jitsu = _jitsu;
		}
		/// <summary>
		/// Bombs when the target is within 4 units, or is less than 5 units higher and within
		/// 128/32 = 4 units sideways, which also covers any target below. The special is pressed
		/// during the negative half of a slow sine, about 15.7 of every 31.4 seconds, or while Y is
		/// already running so a charge keeps being held. Aim is the raw, unnormalized offset to the
		/// target.
		/// </summary>
		protected override List<AI_ControlsDesire> _Output (Fighter me, Fighter target)
		{
			List<AI_ControlsDesire> output = new List<AI_ControlsDesire>();
			Vector2 targetpoint = target.transform.position - me.transform.position;
			if(this.jitsu.HasBomb()){
				if (targetpoint.magnitude < 4f || (targetpoint.y < 5f && Mathf.Abs(targetpoint.x) < 128f/32f)) {
					if (this.jitsu.Bt <= 0f) {
						output.Add (new AI_ControlsDesire ("B", 1f));
						output.Add (new AI_ControlsDesire ("L_X", targetpoint.x));
						output.Add (new AI_ControlsDesire ("L_Y", targetpoint.y));
					}
				}
			}
			if (this.jitsu.HasSpecial()) {
				if (Mathf.Sin(Time.timeSinceLevelLoad*0.2f) < 0f || me.GetCurrentAbilityButton().Equals("Y")){
					if (this.jitsu.Yt <= 0f) {
						output.Add (new AI_ControlsDesire ("Y", 1f));
						output.Add(new AI_ControlsDesire("L_X" , targetpoint.x));
						output.Add(new AI_ControlsDesire("L_Y" , targetpoint.y));
					}
				}
			}
			return output;
		}
	}

	public class AU_Jitsu : AI_AbilityUnderstanding{
		Jitsugyoka jitsu;
		JitsuStockMarket market;
		JitsuShop shop;
		List<AI_AbilityUnderstanding> backups = new List<AI_AbilityUnderstanding>();
		private float time_since_marketcheck = 100f;
		public AU_Jitsu(Jitsugyoka _jitsu , JitsuStockMarket _market , JitsuShop _shop){
			this.jitsu = _jitsu;
			this.market = _market;
			this.shop = _shop;
			// Fallback that only takes over when not crouching.
			this.backups.Add (new AI_AU_Generic_StickFreedom ("X" , 20f , true));
		}
		/// <summary>
		/// Only plans while grounded. Rising or flat market with cash: hold RB to crouch and tap X
		/// to buy, or B to leave the shop first. Falling market with shares: hold RB and tap B,
		/// which sells in the market view or closes the shop. Otherwise each locked item costing
		/// less than cash plus shares minus 1 makes it crouch, open the shop with Y, steer the
		/// cursor with L_Y and press A on it. Sin(t * 120) flips sign about every 0.026 s, so
		/// buttons alternate pressed and released and give fresh presses.
		/// </summary>
		protected override List<AI_ControlsDesire> _Output (Fighter me, Fighter target)
		{
			Vector2 targetpoint = target.transform.position - me.transform.position;
			List<AI_ControlsDesire> output = new List<AI_ControlsDesire>();
			time_since_marketcheck += Time.deltaTime;
			if (me.TouchingGround ()) {
				if (this.market.LastAdd () >= -0.05f && this.market.Cash () > 0f) {
					Debug.Log ("C1");

					output.Add (new AI_ControlsDesire ("RB"));
					time_since_marketcheck = 0f;
					if (this.jitsu.showshop) {
						if (Mathf.Sin (Time.timeSinceLevelLoad * 120f) < 0f) {
							output.Add (new AI_ControlsDesire ("B"));
						}
					} else {
						if (Mathf.Sin (Time.timeSinceLevelLoad * 120f) < 0f) {
							output.Add (new AI_ControlsDesire ("X"));
						}
					}
				} else if (this.market.LastAdd () < -0.05f && this.market.SharesValue () > 0f) {
					Debug.Log ("C2");
					output.Add (new AI_ControlsDesire ("RB"));
					time_since_marketcheck = 0f;
					if (this.jitsu.showshop) {
						if (Mathf.Sin (Time.timeSinceLevelLoad * 120f) < 0f) {
							output.Add (new AI_ControlsDesire ("B"));
						}
					} else {
						if (Mathf.Sin (Time.timeSinceLevelLoad * 120f) < 0f) {
							output.Add (new AI_ControlsDesire ("B"));
						}
					}
				} else {
					Debug.Log ("C3");
					// The loop does not stop at the first affordable item, so desires for several
					// items can be appended together.
					for (int i = 0; i < this.shop.items.Count; i++) {
						JitsuShop.Item item = this.shop.items [i];
						if (!item.unlocked) {
							if (item.price < this.market.Cash () + this.market.SharesValue () - 1f) {
								Debug.Log ("C3A");
								output.Add (new AI_ControlsDesire ("RB"));
								if (!this.jitsu.showshop) {
									if (Mathf.Sin (Time.timeSinceLevelLoad * 120f) < 0f) {
										output.Add (new AI_ControlsDesire ("Y"));
									}
								} else {
									if (this.shop.selected < i) {
										if (Mathf.Sin (Time.timeSinceLevelLoad * 120f) < 0f) {
											output.Add (new AI_ControlsDesire ("L_Y", 1f));
										}
									}else if(this.shop.selected > i){
										if (Mathf.Sin (Time.timeSinceLevelLoad * 120f) < 0f) {
											output.Add (new AI_ControlsDesire ("L_Y", -1f));
										}
									}else{
										if (Mathf.Sin (Time.timeSinceLevelLoad * 120f) < 0f) {
											output.Add (new AI_ControlsDesire ("A", 1f));
										}
									}
								}
							}
						}
					}
				}
			}
			// A fallback that outputs anything replaces the whole plan, but only while not
			// crouching, so it never drags the fighter out of the market.
			if(!this.jitsu.crouching){
				for (int i = 0; i < this.backups.Count; i++) {
					List<AI_ControlsDesire> desires = this.backups [i].Output (me, target);
					if (desires.Count > 0) {
						return desires;
					}
				}
			}
			return output;
		}
	}

	protected override void ChildUpdate()
	{
		this.StockInfluenceUpdate();
		this.infl_bullet -= Time.deltaTime;
		this.initial_buy = false;
		if(this.initial_buy){
			this.init_buy_obj.transform.localScale = Vector3.Lerp (this.init_buy_obj.transform.localScale, Vector3.one, Time.deltaTime * 24f);
			if (Controls.ButtonDown ("X", this.player)) {
				this.market.SpendFunds (4f , true);
				FTools.PlaySound ("equip" , 0.4f);
				this.equipment.Add ("GUN0");

				this.PlayVoice ("letsgo");
				this.DisplayTitle ("Ready, go!");
				this.RefreshEquipment ();
				this.initial_buy = false;
			} else if (Controls.ButtonDown ("B", this.player)) {
				this.market.SpendFunds (3f , true);
				FTools.PlaySound ("equip" , 0.4f);
				this.PlayVoice ("letsgo");
				this.equipment.Add ("BMB0");
				this.DisplayTitle ("Ready, go!");

				this.RefreshEquipment ();
				this.initial_buy = false;
			}
		}else{
			this.init_buy_obj.transform.localScale = Vector3.Lerp (this.init_buy_obj.transform.localScale, Vector3.zero, Time.deltaTime * 24f);
		}
		// The open-market prompt grows until the first grounded crouch sets opened_market, then
		// shrinks away.
		if (!this.opened_market || this.initial_buy) {
			this.open_market_obj.transform.localScale = Vector3.Lerp (this.open_market_obj.transform.localScale, Vector3.one, Time.deltaTime * 24f);
		} else {
			this.open_market_obj.transform.localScale = Vector3.Lerp (this.open_market_obj.transform.localScale, Vector3.zero, Time.deltaTime * 24f);
		}
		this.title_grace -= Time.deltaTime;
		// After the grace time the title slides toward x = 6 while its alpha eases toward 0, with
		// FloatMoveToward applied on top of the Lerp.
		if(this.title_grace <= 0f){
			this.title.transform.localPosition = Vector3.Lerp (this.title.transform.localPosition , new Vector3(6f , -0.41f , -1f) , Time.deltaTime * 2f);
			Color t = this.title.color;
			t.a = Mathf.Lerp (t.a , 0f , Time.deltaTime * 5f);
			t.a = FTools.FloatMoveToward(t.a , 0f , Time.deltaTime * 0.2f);
			this.title.color = t;
		}
		if (this.fighter.Grounded ()) {
			if (this.crouching) {
				this.anim.SetAnimation ("crouch" , false);
				// The voice line plays only on the first crouch.
				if(!this.opened_market){
					PlayVoice ("letsgo");
				}
				this.opened_market = true;
				this.initial_buy = false;
			} else {
				if (Controls.LStick (this.player).x != 0f) {
					this.anim.SetAnimation ("walk" , false);
				} else {
					this.anim.SetAnimation ("idle" , false);
				}
			}
		} else {
			this.crouching = false;
			// Records the latest airborne vertical speed, which _Land reads to size the camera
			// shake.
			this.vy = this.rig.velocity.y;
			if (this.fighter.currentState == Fighter.State.LedgeGrab) {
				this.anim.SetAnimation ("ledgegrab" , false);
			} else {
				this.anim.SetAnimation ("aerial" , false);
			}
		}
		this.shop_clicktimer -= Time.deltaTime;
		if(this.crouching){
			
			if (this.showshop) {
				this.shop.transform.localScale = Vector3.Lerp (this.shop.transform.localScale , Vector3.one , Time.deltaTime * 20f);
				if (Controls.ButtonDown ("A", this.player)) {

				}
				if (Controls.ButtonDown ("B", this.player)) {
					this.showshop = false;
				}
				// A stick past 0.5 moves the cursor once every 0.12 seconds while held; a neutral
				// stick zeroes the timer so the next push moves at once.
				if (this.shop_clicktimer <= 0f) {
					
					if (Controls.LStick (this.player).y > 0.5f) {
						this.shop.MoveCursor (true);
						this.shop_clicktimer = 0.12f;
					} else {
						if (Controls.LStick (this.player).y < -0.5f) {
							this.shop.MoveCursor(false);
							this.shop_clicktimer = 0.12f;
						}else{
							this.shop_clicktimer = 0f;
						}
					}
				}
			} else {
				this.market.transform.localScale = Vector3.Lerp (this.market.transform.localScale , Vector3.one , Time.deltaTime * 20f);
				// While the market grows below 0.94 scale, hopping is off and the panel jitters
				// around home by 0.4 - 0.3 * scale, e.g. 0.25 at scale 0.5, settling as it grows.
				if (this.market.transform.localScale.x < 0.94f) {
					this.markethop.enabled = false;
					this.market.transform.localPosition = this.markethop.Home () + (Vector3)(Random.insideUnitCircle * (0.4f - this.market.transform.localScale.x * 0.3f));
				} else {
					this.markethop.enabled = true;
				}
				// Each press trades one share.
				if (Controls.ButtonDown ("X", this.player)) {
					this.market.BuyShares(1f);
					this.DisplayTitle ("Bought Shares!");
				}
				if (Controls.ButtonDown ("B", this.player)) {
					this.market.SellShares(1f);
					this.DisplayTitle ("Sold Shares!");
				}
				if (Controls.ButtonDown ("Y", this.player)) {
					this.showshop = true;
					this.DisplayTitle ("Let's Go Shopping!");
				}
			}
		} else {
			// Leaving the crouch drops the shop, so the next crouch opens the market first.
			this.showshop = false;
		}
		// Hidden panels collapse toward zero width and half height rather than vanishing.
		if(!this.crouching || this.showshop){
			this.market.transform.localScale = Vector3.Lerp (this.market.transform.localScale , new Vector3(0,0.5f,1f) , Time.deltaTime * 20f);
		}
		if(!this.crouching || !this.showshop){
			this.shop.transform.localScale = Vector3.Lerp (this.shop.transform.localScale , new Vector3(0,0.5f,1f) , Time.deltaTime * 20f);
		}
	}

	/// <summary>
	/// Collects clips whose typ matches exactly and plays one at random; with no match nothing
	/// plays.
	/// </summary>
	public void PlayVoice(string typ){
		List<VO> possible_clips = new List<VO>();
		for (int i = 0; i < this.voices.Length; i++) {
			if(this.voices[i].typ.Equals(typ)){
				possible_clips.Add (this.voices [i]);
			}
		}
		if(possible_clips.Count > 0){
			AudioSource aud = FTools.PlaySound (possible_clips [Random.Range (0, possible_clips.Count)].clip , 1f);
			aud.priority = 156;
		}
	}

	/// <summary>
	/// Hover needs both midair boost time and fly above zero, so only MNV1 and MNV2 hover. While A
	/// is held, or in the first 0.2 s of the boost (boost above 2.8), it pushes up in proportion to
	/// gravity times 1 + stick.y * 0.3 * fly, e.g. 1.6 with fly 2 and the stick fully up, and a
	/// drag force against velocity. Letting go of A after that ends the hover until the next midair
	/// jump.
	/// </summary>
	protected override void ChildFixedUpdate()
	{
		bool rocketsOn = false;
		if(this.fighter.Grounded()){
			this.boost = 0f;
		}
		if(fly <= 0f){
			rocketsOn = false;
		}
		if(this.boost > 0f && this.fly > 0f){
			this.booster_extra += Time.deltaTime;
			this.boost -= Time.deltaTime;
			if(Controls.ButtonAtAll("A" , this.fighter.player) || this.boost > this.boost_amt -0.2f){
				this.rig.AddForce (Vector2.up * -Physics2D.gravity.y * (1f + Controls.LStick(this.fighter.player).y * 0.3f * this.fly));
				this.rig.AddForce (-this.rig.velocity);
				rocketsOn = true;

			}else{
				this.boost = 0f;
			}
		}
		// The rocket sprites also show whenever the Y ability is running.
		if(this.fighter.GetCurrentAbilityButton().Equals("Y")){
			rocketsOn = true;
		}
		for (int i = 0; i < this.rockets.Count; i++) {
			this.rockets [i].active = rocketsOn;
		}
	}

	private float booster_extra = 0f;
	/// <summary>
	/// Shake is 0.2 * |vy| clamped to 0.1..0.3, e.g. vy -1.2 gives 0.24 and vy -10 gives 0.3;
	/// landings at -1 or slower do not shake.
	/// </summary>
	protected override void _Land(Collider2D ground)
	{
		if(this.vy < -1f){
			float f = Mathf.Abs (vy);
			f = Mathf.Clamp (f * 0.2f ,0.1f , 0.3f);
			MainCameraPivot.shake = f;
		}
	}

	protected override void _Jump(bool midair)
	{
		if(midair){
			this.booster_extra = 0f;
			// A midair jump starts boost_amt, 3 seconds, of hover time.
			this.boost = this.boost_amt;
		}
	}
	Vector3 shoot_origin = new Vector3(0,0,0);
	Vector2 shootdirection = Vector2.zero;
	/// <summary>
	/// Runs after Update so the arm positions set during a shot override the animated pose.
	/// </summary>
	private void LateUpdate()
	{
		if(this.shooting > 0f){
			this.shooting -= Time.deltaTime;
			this.arm0.transform.position = this.transform.position + this.shoot_origin + (Vector3)this.shootdirection * 7f;
			this.arm1.transform.position = this.transform.position + this.shoot_origin + (Vector3)this.shootdirection * 0.2f;
		}
	}
	private int bmb_power = -1;
	/// <summary>
	/// Gun codes give 1, 3, 6 or 10 shots, and the X cooldown grows with them: 0.5 + shots * 0.05,
	/// e.g. 1.0 for GUN2. A bmb_power of -1 makes B refuse. With no MNV entry the fighter gets a
	/// 0.7 midair jump, 75% dash and 70% rocket boost; MNV0 raises the midair jump to 1.4; MNV1 and
	/// MNV2 drop midair jumps in favor of hover strength 1 or 2 and faster dash and boost.
	/// </summary>
	public void RefreshEquipment(){
		switch (this.Find ("GUN")) {
		case "GUN0":
			this.gun_shots = 3;
			break;
		case "GUN1":
			this.gun_shots = 6;
			break;
		case "GUN2":
			this.gun_shots = 10;
			break;
		default:
			this.gun_shots = 1;
			break;
		}
		this.X_cooldown = 0.5f + this.gun_shots * 0.05f;
		switch (this.Find ("BMB")) {
		case "BMB0":
			this.bmb_power = 1;
			break;
		case "BMB1":
			this.bmb_power = 2;
			break;
		case "BMB2":
			this.bmb_power = 3;
			break;
		default:
			this.bmb_power = -1;
			break;
		}
		this.spc_power = this.Find ("SPC");
		switch (this.Find ("MNV")) {
		default:
			this.mStats.jump = this.base_jump;
			this.mStats.dash = this.base_dash * 0.75f;
			this.mStats.midair_jump_multiplier = 0.7f;
			this.rocketboost = this.base_rocketboost * 0.7f;
			this.fly = 0f;
			break;
		case "MNV0":
			this.mStats.jump = this.base_jump;
			this.mStats.midair_jump_multiplier = 1.4f;
			this.rocketboost = this.base_rocketboost * 1f;
			this.mStats.dash = this.base_dash;
			this.fly = 0f;
			break;
		case "MNV1":
			this.mStats.jump = this.base_jump;
			this.mStats.midair_jump_multiplier = 0f;
			this.mStats.dash = this.base_dash * 1.3f;
			this.rocketboost = this.base_rocketboost * 1.2f;
			this.fly = 1f;
			break;
		case "MNV2":
			this.mStats.jump = this.base_jump;
			this.mStats.midair_jump_multiplier = 0f;
			this.mStats.dash = this.base_dash * 1.6f;
			this.rocketboost = this.base_rocketboost * 1.4f;
			this.fly = 2f;
			break;
		}
	}

	/// <summary>
	/// Returns an empty string when nothing matches, which sends each switch in RefreshEquipment to
	/// its default case.
	/// </summary>
	private string Find(string typ){
		for (int i = 0; i < this.equipment.Count; i++) {
			if(this.equipment[i].Contains(typ.ToUpper())){
				return this.equipment [i];
			}
		}
		return string.Empty;
	}
	/// <summary>
	/// Replaced by RefreshEquipment during Init.
	/// </summary>
	private int gun_shots = 2;
	/// <summary>
	/// Fires gun_shots bullets in a burst. Each shot can turn the aim up to 0.1 radian toward the
	/// live stick, waits a frame, falls back to the facing direction on a zero aim, and freezes the
	/// body with gravity off. The bullet spawns 1.5 units out at speed 25 without gravity, its hit
	/// listeners replaced by OnBulletHit. The arms then lock along the aim with velocity zeroed for
	/// 0.04 seconds, so three shots take about three frames plus 0.12 seconds.
	/// </summary>
	protected override IEnumerator X(Vector2 stick)
	{
		if(this.gun_shots <= 0){
			FTools.PlaySound ("deny0" , 0.4f);
			yield break;
		}
		int shots = this.gun_shots;
		stick = this.ForceDirection (stick);
		while(shots > 0){
			shots--;
			Vector2 liveStick = Controls.LStick (this.player);
			if (liveStick.magnitude > 0f) {
				liveStick = liveStick.normalized;
				stick = Vector3.RotateTowards (stick , liveStick , 0.1f, 0f);
			}
			this.anim.SetAnimation ("shoot" , false);
			this.shooting = 0.2f;
			yield return 1;
			this.anim.SetAnimation ("shoot" , false);
			Debug.Log ("SS");
			AudioSource aud = FTools.PlaySound ("shoot1" , 0.6f);
			aud.volume += Random.Range (-0.08f , 0.05f);
			aud.pitch += Random.Range (-0.05f , 0.05f);
			if (stick.magnitude == 0f) {
				stick = this.fighter.direction;
			}
			Vector2 direction = stick.normalized;
			this.rig.velocity *= 0f;
			this.rig.gravityScale = 0f;
			this.shootdirection = stick.normalized;
			Hit h = FTools.Create ("Attacks/JitsuBullet").GetComponent<Hit> ();
			h.parent = this.fighter;
			h.transform.position = this.transform.position + this.shoot_origin  + (Vector3)direction * 1.5f;
			h.hurtParent = false;
			h.stayTime = 4f;
			h.transform.up = direction;
			h.GetComponent<Rigidbody2D> ().velocity = direction * 25f;
			h.GetComponent<Rigidbody2D> ().gravityScale = 0f;
			h.direction = direction;
			this.gunflash.Play ();
			h.onHit.RemoveAllListeners ();
			h.onHit.AddListener (OnBulletHit);
			this.arm0.transform.position = Vector3.Lerp (this.arm0.transform.position , this.transform.position + (Vector3)stick * 2f , Time.deltaTime * 10f);
			this.arm1.transform.position = Vector3.Lerp (this.arm1.transform.position , this.transform.position + (Vector3)stick * 0.3f , Time.deltaTime * 10f);
			float f = 0.04f;
			while(f > 0f){
				this.arm0.transform.position = this.transform.position + (Vector3)stick * 2f;
				this.arm1.transform.position = this.transform.position + (Vector3)stick * 0.3f;
				this.rig.velocity *= 0f;
				yield return 1;
				f -= Time.deltaTime;
			}
		}
	}

	private void StockInfluenceUpdate(){
	}

	public void OnBulletHit(){
		if(this.infl_bullet <= 0f){
			this.market.AddRipple (0.2f , 0.06f , 0.03f , 0.04f , 0f);
			this.infl_bullet = 0.3f;
		}
	}

	protected override void _Die ()
	{
		this.market.AddRipple (0.5f , -1f , -1f , 1f , -0.5f);
	}

	/// <summary>
	/// others is the fighter count minus one, kept at least 1; with 4 fighters the ripple terms are
	/// divided by 3.
	/// </summary>
	protected override void OnOtherFighterDeath (Fighter other)
	{
		int others = Fighter.ALL_FIGHTERS.Count - 1;
		if (others == 0) {
			others = 1;
		}
		market.AddRipple (0.5f, 1f / others, 1f / others, 1f, 0.5f / others);
	}
	/// <summary>
	/// A zero stick throws straight up, giving 25 + 10 = 35 upward speed. Power and damage are
	/// multiplied by bmb_power and size by 1 + 0.4 * bmb_power, e.g. 2.2 times for BMB2.
	/// </summary>
	protected override IEnumerator B(Vector2 stick)
	{
		if(this.bmb_power <= 0){
			FTools.PlaySound ("deny0" , 0.4f);
			yield break;
		}
		if (stick.magnitude <= 0f) {
			stick = Vector2.up;
		}

		Hit h = Hit.CreateHitbox (Resources.Load<GameObject> ("Hitboxes/Bomb") , this.fighter , this.transform.position , 4f);
		FTools.PlaySound ("drop0" , 0.4f);
		h.GetComponent<Rigidbody2D> ().velocity = stick * 25f + Vector2.up * 10f;
		h.GetComponent<Rigidbody2D> ().gravityScale = 1f;
		h.power *= this.bmb_power;
		h.damage *= this.bmb_power;
		h.transform.localScale *= 1f + bmb_power * 0.4f;
		yield return 1;
	}

	private string spc_power = string.Empty;
	/// <summary>
	/// Only works on the ground; the fighter stays pinned in place while RB is held, and crouching
	/// clears on release.
	/// </summary>
	protected override IEnumerator RB(Vector2 stick)
	{
		if(this.fighter.Grounded()){
			this.crouching = true;
			this.fighter.shielding = true;
			while(Controls.ButtonAtAll("RB" , this.player)){
				this.rig.velocity *= 0f;
				yield return 1;
			}
			this.crouching = false;
		}
	}
	public Jitsugyoka.VO[] voices;
	/// <summary>
	/// Not an iterator itself: it picks the coroutine when called, SPC0 for AngelDia, SPC1 for
	/// Cataclysm, anything else for Boost.
	/// </summary>
	protected override IEnumerator Y(Vector2 stick)
	{
		if (spc_power.Equals ("SPC0")) {
			return AngelDia (stick);
		} else if (spc_power.Equals ("SPC1")) {
			return Cataclysm (stick);
		}
		return Boost (stick);
	}
	/// <summary>
	/// Sets upward speed to rocketboost, then for 0.5 seconds steers sideways with gravity held at
	/// zero before making the fighter helpless.
	/// </summary>
	IEnumerator Boost(Vector2 stick)
	{
		this.rig.gravityScale = 0f;
		FTools.PlaySound ("jitsuboost" , 0.4f);
		this.rig.velocity = new Vector2 (this.rig.velocity.x , this.rocketboost);
		float t = 0.5f;
		while(t > 0f){
			this.fighter.Control_MoveHorizontal (this.mStats.dash , 120f , 0f);
			t -= Time.deltaTime;
			this.rig.gravityScale = 0f;
			yield return 1;
		}
		this.fighter.MakeHelpless ();

	}
	IEnumerator Den(Vector2 stick)
	{
		yield break;
	}
	/// <summary>
	/// Y must be held for 1 second while the fighter slows to a stop; a charge sound plays every
	/// 0.25 s with pitch 0.7 + (3 - t) * 0.05, rising from 0.8 to 0.85. Releasing early ends the
	/// move with no attack and no helpless state. A full charge fires five lasers 0.2 s apart, each
	/// aimed from the stick, attached to the fighter and turning toward the live stick at up to 1
	/// radian per second.
	/// </summary>
	IEnumerator AngelDia(Vector2 stick)
	{
		float st = 0f;
		float t = 1f;
		while(Controls.ButtonAtAll("Y" , this.player)){
			yield return 1;
			t -= Time.deltaTime;
			this.rig.gravityScale = 0f;
			this.rig.velocity = Vector2.MoveTowards (this.rig.velocity , Vector2.zero , Time.deltaTime * 8f);
			st -= Time.deltaTime;
			if(st <= 0f){
				st += 0.25f;
				AudioSource aud = FTools.PlaySound ("charge1" , 0.4f);
				aud.pitch = 0.7f + (3f - t) * 0.05f;
			}
			if (t <= 0) {
				break;
			}
		}
		if (t <= 0) {
			for (int i = 0; i < 5; i++) {
				AudioSource aud = FTools.PlaySound ("laser0" , 0.4f);
				aud.pitch += UnityEngine.Random.Range (-0.2f, 0.2f);
				MainCameraPivot.shake = 0.1f;
				stick = Controls.LStick (this.player);
				stick = this.ForceDirection (stick);
				GameObject g = FTools.Create ("Attacks/JitsuLaser");
				OmenLaser ol = g.GetComponent<OmenLaser> ();
				ol.parent = this.fighter;
				ol.transform.position = this.transform.position;
				ol.transform.forward = stick;
				ol.transform.parent = this.transform;
				float tt = 0.2f;
				while (tt > 0f) {
					this.rig.gravityScale = 0f;
					Vector2 liveStick = Controls.LStick (this.player);
					if (liveStick.magnitude > 0f) {
						ol.transform.forward = Vector3.RotateTowards (ol.transform.forward, liveStick.normalized, Time.deltaTime, 0f);
					}
					this.rig.velocity = Vector2.MoveTowards (this.rig.velocity, Vector2.zero, Time.deltaTime * 8f);
					tt -= Time.deltaTime;
					yield return 1;
				}
			}
			this.fighter.MakeHelpless ();
		}
	}

	/// <summary>
	/// Snaps the title back to center at full white; ChildUpdate starts fading it 0.2 seconds
	/// later.
	/// </summary>
	public void DisplayTitle(string tex){
		this.title_grace = 0.2f;
		this.title.transform.localPosition = new Vector3 (0f, -0.41f , -1f);
		this.title.color = Color.white;
		this.title.text = tex;
	}

	/// <summary>
	/// Same 1-second charge as AngelDia with pitch 0.85 to 0.9. A full charge drops eight bombs 0.2
	/// s apart, each thrown along a random unit direction times 7 plus 7 upward, so its vertical
	/// speed is 0 to 14, with double power and damage at 1.8 times size.
	/// </summary>
	IEnumerator Cataclysm(Vector2 stick)
	{
		float st = 0f;
		float t = 1f;
		while(Controls.ButtonAtAll("Y" , this.player)){
			yield return 1;
			t -= Time.deltaTime;
			this.rig.gravityScale = 0f;
			this.rig.velocity = Vector2.MoveTowards (this.rig.velocity , Vector2.zero , Time.deltaTime * 8f);
			st -= Time.deltaTime;
			if(st <= 0f){
				st += 0.25f;
				AudioSource aud = FTools.PlaySound ("charge1" , 0.4f);
				aud.pitch = 0.7f + (4f - t) * 0.05f;
			}
			if (t <= 0) {
				break;
			}
		}
		if (t <= 0) {
			for (int i = 0; i < 8; i++) {
				Hit h = Hit.CreateHitbox (Resources.Load<GameObject> ("Hitboxes/Bomb") , this.fighter , this.transform.position , 4f);
				FTools.PlaySound ("drop0" , 0.4f);
				h.GetComponent<Rigidbody2D> ().velocity = UnityEngine.Random.insideUnitCircle.normalized * 7f + Vector2.up * 7f;
				h.GetComponent<Rigidbody2D> ().gravityScale = 0.8f;
				h.power *= 2f;
				h.damage *= 2f;
				h.transform.localScale *= 1.8f;


				float tt = 0.2f;
				while (tt > 0f) {
					this.rig.gravityScale = 0f;
					this.rig.velocity = Vector2.MoveTowards (this.rig.velocity, Vector2.zero, Time.deltaTime * 8f);
					tt -= Time.deltaTime;
					yield return 1;
				}
			}
			this.fighter.MakeHelpless ();
		}
		yield return 1;
	}
}
