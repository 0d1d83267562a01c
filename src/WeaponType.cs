public enum WeaponType {
	Gun,
	MachineGun,
	Shotgun,
	SuperShotgun,
	RocketLauncher,
	Flamethrower,
	Grenade,
	Lightning
}
