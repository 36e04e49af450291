// Index of GameManager.maEffectWaveAudioClip. The potion sounds are stored as HpUp01/02 and
// played as HPPotion01/02: each pair is one value.
public enum EffectWaveType
{
	Bomb,
	BombHit,
	HpUp01,
	HpUp02,
	BossWarning,
	HPPotion01 = HpUp01,
	HPPotion02 = HpUp02,
}
