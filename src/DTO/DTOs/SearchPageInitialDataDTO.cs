using System.Collections.Generic;

namespace PELROBEX.DTO.DTOs
{
    /// <summary>
    /// What a search result page hands to the detail page so going back can rebuild it.
    /// </summary>
    public class SearchPageInitialDataDTO
    {
        public List<ProductDTO> ProductList { get; set; }
        public SearchCriteriaDTO SearchCriteria { get; set; }
        public bool IsShowList { get; set; }
    }
}
