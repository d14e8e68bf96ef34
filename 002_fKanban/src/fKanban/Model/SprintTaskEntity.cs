/*
 * Holds one task, linked to its goal by SprintGoalId, with an int Status that picks its board
 * column.
 */
namespace fKanban.Model
{
    /// <summary>
    /// 迭代任务，Status取EnumSprintTaskStatus的值
    /// </summary>
    public class SprintTaskEntity
    {
        public int Id { get; set; }
        public int SprintGoalId { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string Author { get; set; }
        public int Duration { get; set; }
        public int Status { get; set; }

        public SprintTaskEntity()
        {
        }

        public SprintTaskEntity(int id)
        {
            this.Id = id;
        }
    }
}
