/*
 * Holds one backlog story: its Role, Ability and Benefit text, plus importance, estimate, owner,
 * status and notes; the tests expect the story list sorted by Importance, highest first.
 */
namespace fKanban.Model
{
    /// <summary>
    /// 过程故事(需求池中的一项)
    /// </summary>
    public class UserStoryEntity
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Role { get; set; }
        public string Ability { get; set; }
        public string Benefit { get; set; }
        public int Importance { get; set; }
        public int Estimate { get; set; }
        public int Owner { get; set; }
        public int Status { get; set; }
        public string Notes { get; set; }

        public UserStoryEntity()
        {
        }

        public UserStoryEntity(int id)
        {
            this.Id = id;
        }
    }
}
