/*
 * Task states, stored as ints in SprintTaskEntity.Status, numbered from zero.
 */
namespace fKanban.Model
{
    /// <summary>
    /// 任务状态，即看板的三列
    /// </summary>
    public enum EnumSprintTaskStatus
    {
        ToDo = 0,
        Doing = 1,
        Done = 2
    }
}
