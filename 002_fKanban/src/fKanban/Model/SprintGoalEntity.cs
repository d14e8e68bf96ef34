/*
 * Holds one sprint goal, linked by SprintId, and the board's split of that goal's tasks by status,
 * with summed durations.
 */
using System.Collections.Generic;

namespace fKanban.Model
{
    /// <summary>
    /// 迭代目标，看板中的一行
    /// </summary>
    public class SprintGoalEntity
    {
        public int Id { get; set; }
        public int SprintId { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public int Duration { get; set; }

        /// <summary>
        /// 看板显示用：目标的任务按状态分列及各列工时合计
        /// </summary>
        public List<SprintTaskEntity> Tasks { get; set; }
        public List<SprintTaskEntity> Todos { get; set; }
        public List<SprintTaskEntity> Doings { get; set; }
        public List<SprintTaskEntity> Dones { get; set; }
        public int DurationToDo { get; set; }
        public int DurationDoing { get; set; }
        public int DurationDone { get; set; }

        public SprintGoalEntity()
        {
        }

        public SprintGoalEntity(int id)
        {
            this.Id = id;
        }
    }
}
