namespace TimeShooter.WorldScene.Weapon
{
    public struct GunParams
    {
        /// <summary>
        /// Скорострельность. 
        /// </summary>
        public double FireRate;
        /// <summary>
        /// Размер обоймы.
        /// </summary>
        public int ClipSize;
        /// <summary>
        /// Всего патронов. 
        /// </summary>
        public int AllPatrons; 
        /// <summary>
        /// Время перезарядки.
        /// </summary>
        public double ReloadTime;

        /// <summary>
        /// Spread of shots; the name is kept as it stands.
        /// </summary>
        public float Razbros; 
    } 
}
