/*
 * Holds the enums for back-office actions and navigation categories.
 */
namespace SelraDex.Common
{
    public static class MXEnums
    {
        /// <summary>
        /// 后台操作（权限按 导航名 + 操作 授予角色）
        /// </summary>
        public enum ActionEnum
        {
            /// <summary>
            /// Members take the default values 0 to 4 in declared order, so reordering them changes
            /// their numeric values.
            /// </summary>
            View,
            Add,
            Edit,
            Delete,
            Login
        }

        /// <summary>
        /// 导航类别
        /// </summary>
        public enum NavigationEnum
        {
            System,
            Channel,
            NewsClass,
            Card,
            WS
        }
    }
}
