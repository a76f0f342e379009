using System.ComponentModel;
using BcfAdmin;
using Xunit;

namespace Tests.BcfAdmin
{
    public class DataSourceListTests
    {
        [Fact]
        public void ApplySort_SortsByTwoColumnsAndDescending()
        {
            DataSourceList<Comment> comments = new DataSourceList<Comment>();
            comments.Add(new Comment { Author = "bob", VerbalStatus = "a" });
            comments.Add(new Comment { Author = "ann", VerbalStatus = "b" });
            comments.Add(new Comment { Author = "bob", VerbalStatus = "c" });
            PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(typeof(Comment));

            comments.ApplySort(new ListSortDescriptionCollection(new[] {
                new ListSortDescription(properties["Author"], ListSortDirection.Ascending),
                new ListSortDescription(properties["VerbalStatus"], ListSortDirection.Descending) }));

            Assert.Equal(new[] { "b", "c", "a" }, new[] { comments[0].VerbalStatus, comments[1].VerbalStatus, comments[2].VerbalStatus });
        }
    }
}
