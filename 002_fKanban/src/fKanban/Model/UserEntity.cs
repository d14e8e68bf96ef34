/*
 * Holds one user's login fields; the tests find that Id is the user's position among database file
 * names in ordinal order.
 */
namespace fKanban.Model
{
    /// <summary>
    /// 用户(团队)，每个用户一个数据库文件
    /// </summary>
    public class UserEntity
    {
        public int Id { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public string Email { get; set; }
        public int Role { get; set; }

        public UserEntity()
        {
        }

        public UserEntity(int id)
        {
            this.Id = id;
        }
    }
}
